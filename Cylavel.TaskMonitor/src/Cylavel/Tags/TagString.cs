namespace Cylavel.Tags
{
    public class TagString : Tag
    {
        private string value = "";

        public TagString(string name) : base(name)
        {
        }

        public string Value
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                OnValueChanged();
            }
        }

        public override string Text
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}
