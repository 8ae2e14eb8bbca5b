/*
 * Assembly-level attribute holding one boolean that is fixed at construction and read through
 * GetPrimary. A second boolean starts true and can be changed through Secondary.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
[System.Runtime.InteropServices.ComVisible(true)]
internal sealed class FlagAttribute : Attribute
{
    private bool value;
    private bool debugMode;

    public FlagAttribute(bool value)
    {
        this.value = value;
        this.debugMode = true;
    }

    public bool GetPrimary()
    {
        return this.value;
    }

    public bool Secondary
    {
        get
        {
            return this.debugMode;
        }
        set
        {
            this.debugMode = value;
        }
    }
}
