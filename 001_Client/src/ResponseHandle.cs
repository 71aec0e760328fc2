/*
 * Declares a callback that receives a response typed only as object.
 */
#region
using ServerSocket;
using Client;
#endregion

public delegate void TocHandle(object toc);
