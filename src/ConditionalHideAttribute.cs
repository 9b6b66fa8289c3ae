/*
 * Attribute that marks an inspector field, property, struct or class for a property drawer to
 * read. It carries the name of a source field plus hide and inverse flags. The constructors differ
 * only in which of these they set, and those without an inverse argument set it to false.
 */
using System;
using UnityEngine;

/// <summary>
/// Use [ConditionalHide("boolName")] to hide booleans, enums or references
/// </summary>

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    /// <summary>
    /// Holds the source field name; only the constructor without a name leaves it empty.
    /// </summary>
    public string ConditionalSourceField = string.Empty;
    public string ConditionalSourceField2 = string.Empty;
    public bool HideInInspector = false;
    public bool Inverse = false;

    public ConditionalHideAttribute(string conditionalSourceField)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = false;
        this.Inverse = false;
    }

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = hideInInspector;
        this.Inverse = false;
    }

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverse)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = hideInInspector;
        this.Inverse = inverse;
    }

    /// <summary>
    /// With no source field name, only hideInInspector is set, and it defaults to false.
    /// </summary>
    public ConditionalHideAttribute(bool hideInInspector = false)
    {
        this.ConditionalSourceField = string.Empty;
        this.HideInInspector = hideInInspector;
        this.Inverse = false;
    }
}
