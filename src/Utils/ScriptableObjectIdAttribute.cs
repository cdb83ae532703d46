using UnityEngine;

namespace Utils
{
    /// <summary>
    ///     Attribute to replace scriptable object ID field with read-only string
    /// </summary>
    public class ScriptableObjectIdAttribute : PropertyAttribute { }
}
