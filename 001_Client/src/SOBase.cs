using UnityEngine;

/// <summary>
/// scriptorable object base
/// </summary>
public class SOBase : ScriptableObject {	

    /// <summary>
    /// Raw config text. Subclasses keep parsed data alongside it.
    /// </summary>
    public string text;
}
