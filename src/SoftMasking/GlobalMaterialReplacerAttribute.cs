using System;

namespace SoftMasking {
    /// <summary>
    /// An attribute to mark a type as a global replacer. 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GlobalMaterialReplacerAttribute: Attribute {}
}
