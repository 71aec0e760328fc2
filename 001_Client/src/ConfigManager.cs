#region
using UnityEngine;
using System.Security.Cryptography;
#endregion
