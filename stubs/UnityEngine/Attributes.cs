// Stand-in for the Unity engine: the attributes that scripts put on classes and fields.
using System;

namespace UnityEngine;

public sealed class SerializeField : Attribute { }
public sealed class HideInInspector : Attribute { }
public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

// AddComponent adds the required components first.
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0, m_Type1, m_Type2;
    public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
    {
        m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3;
    }
}
