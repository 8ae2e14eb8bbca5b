using System;
using Cylavel.Common;

namespace Cylavel.Tags
{
    /// <summary>
    /// A named instrument value. Text is the value as it travels and is shown; ValueChanged is
    /// raised when the value changes.
    /// </summary>
    public abstract class Tag
    {
        private readonly string name;

        public event EventHandler ValueChanged = null;

        protected Tag(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public abstract string Text { get; set; }

        protected void OnValueChanged()
        {
            EventsHelper.FireEvent(ValueChanged, this, EventArgs.Empty);
        }
    }
}
