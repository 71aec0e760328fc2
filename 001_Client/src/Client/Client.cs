/*
 * Declares callback types for a connect outcome and for an exception.
 */
namespace Client
{
//------------------------------------------------
public delegate void ConnectDelegate(bool result);
public delegate void ExceptionDelegate();
}
