/*
 * Declares a delegate type taking a GameObject and a typed value.
 */
using UnityEngine;

public delegate void ActionEx<T>(GameObject go, T obj);
