/*
 * Attribute that can be placed, repeatedly, on almost any kind of target. It holds three booleans,
 * all true by default, and a string Key that defaults to "RoundTextBox", each readable and
 * writable through a property whose name differs from its backing field.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
[System.Runtime.InteropServices.ComVisible(true)]
internal sealed class SettingAttribute : Attribute
{
    private bool roundKind;
    private bool propertyEditor;
    private string productKey;
    private bool designMode;

    /// <summary>
    /// Every instance starts with all three flags on and Key set to "RoundTextBox" until a named
    /// argument overrides them.
    /// </summary>
    public SettingAttribute()
    {
        this.roundKind = true;
        this.propertyEditor = true;
        this.productKey = "RoundTextBox";
        this.designMode = true;
    }

    /// <summary>
    /// 開啟
    /// </summary>
    public bool Enabled
    {
        get
        {
            return this.roundKind;
        }
        set
        {
            this.roundKind = value;
        }
    }

    /// <summary>
    /// Active is backed by propertyEditor, and Enabled by roundKind, so property and field names do
    /// not match.
    /// </summary>
    public bool Active
    {
        get
        {
            return this.propertyEditor;
        }
        set
        {
            this.propertyEditor = value;
        }
    }

    public string Key
    {
        get
        {
            return this.productKey;
        }
        set
        {
            this.productKey = value;
        }
    }

    /// <summary>
    /// Persistent is backed by designMode.
    /// </summary>
    public bool Persistent
    {
        get
        {
            return this.designMode;
        }
        set
        {
            this.designMode = value;
        }
    }
}
