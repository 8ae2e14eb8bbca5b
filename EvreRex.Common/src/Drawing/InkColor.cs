using System;
using System.Drawing;
using System.ComponentModel;

namespace EvreRex.Common.Drawing
{
    /// <summary>
    /// Represents an ink color using 4 gradients colors
    /// </summary>
    public class InkColor: INotifyPropertyChanged
    {
        #region Fields

        private Color _color1;
        private Color _color2;
        private Color _color3;
        private Color _color4;
        private PropertyChangedEventHandler _eventHandler;

        /// <summary>
        /// This supplies the reference values for ShouldSerialize and Reset; those methods
        /// dereference it, so it must be assigned before the designer calls them.
        /// </summary>
        internal InkColor defaults;

        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public InkColor() { }

        /// <summary>
        /// Constructor with the four colors
        /// </summary>
        public InkColor(Color color1, Color color2, Color color3, Color color4)
        {
            _color1 = color1;
            _color2 = color2;
            _color3 = color3;
            _color4 = color4;
        }

        /// <summary>
        /// Sets the four colors and raises one change event
        /// </summary>
        public void SetColor(Color color1, Color color2, Color color3, Color color4)
        {
            _color1 = color1;
            _color2 = color2;
            _color3 = color3;
            _color4 = color4;
            OnPropertyChanged(new PropertyChangedEventArgs("GradientColors"));
        }

        /// <summary>
        /// Same as SetColor
        /// </summary>
        public void SetColorScheme(Color color1, Color color2, Color color3, Color color4)
        {
            SetColor(color1, color2, color3, color4);
        }

        /// <summary>
        /// Sets the four colors and keeps them as the defaults for ShouldSerialize and Reset
        /// </summary>
        public void SetDefaultValues(Color color1, Color color2, Color color3, Color color4)
        {
            defaults = new InkColor(color1, color2, color3, color4);
            SetColor(color1, color2, color3, color4);
        }

        #endregion
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Notify about property changed events
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Handlers are kept in a private delegate so that only OnPropertyChanged can raise the
            // event.
            add { _eventHandler += value; }
            remove { _eventHandler -= value; }
        }


        /// <summary>
        /// Notify the event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_eventHandler != null)
            {
                _eventHandler(this, e);
            }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Returns the top-left color
        /// </summary>
        public Color Color1
        {
            get { return _color1; }
            set
            {
                _color1 = value;
                // Every colour setter reports the same name, "GradientColors", so listeners react
                // to the ink as a whole instead of to a single colour.
                OnPropertyChanged(new PropertyChangedEventArgs("GradientColors"));
            }
        }

        /// <summary>
        /// Method used to specify whether the grandient 
        /// color1 should be serialized downstream or not
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeColor1()
        {
            // A colour is serialized only when it differs from the theme default, which keeps
            // designer-generated code down to customised values.
            return !Color1.Equals(defaults.Color1);
        }

        /// <summary>
        /// Resets Color1 to its default value
        /// </summary>
        protected virtual void ResetColor1()
        {
            Color1 = defaults.Color1;
        }

        /// <summary>
        /// Returns the top-right color
        /// </summary>
        public Color Color2
        {
            get { return _color2; }
            set
            {
                _color2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("GradientColors"));
            }
        }

        /// <summary>
        /// Method used to specify whether the grandient 
        /// color2 should be serialized downstream or not
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeColor2()
        {
            return !Color2.Equals(defaults.Color2);
        }

        /// <summary>
        /// Resets Color2 to its default value
        /// </summary>
        protected virtual void ResetColor2()
        {
            Color2 = defaults.Color2;
        }

        /// <summary>
        /// Returns the bottom-left color
        /// </summary>
        public Color Color3
        {
            get { return _color3; }
            set
            {
                _color3 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("GradientColors"));
            }
        }

        /// <summary>
        /// Method used to specify whether the grandient 
        /// color3 should be serialized downstream or not
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeColor3()
        {
            return !Color3.Equals(defaults.Color3);
        }

        /// <summary>
        /// Resets Color3 to its default value
        /// </summary>
        protected virtual void ResetColor3()
        {
            Color3 = defaults.Color3;
        }

        /// <summary>
        /// Returns the bottom-right color
        /// </summary>
        public Color Color4
        {
            get { return _color4; }
            set
            {
                _color4 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("GradientColors"));
            }
        }

        /// <summary>
        /// Method used to specify whether the grandient 
        /// color4 should be serialized downstream or not
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldSerializeColor4()
        {
            return !Color4.Equals(defaults.Color4);
        }

        /// <summary>
        /// Resets Color4 to its default value
        /// </summary>
        protected virtual void ResetColor4()
        {
            Color4 = defaults.Color4;
        }    
        
        #endregion
        #region Override Methods

        /// <summary>
        /// Return 2-chars names of the InkColor color
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // An empty second or third colour marks a one-colour ink, shown as "1c"; otherwise the
            // ink is "4c".
            if (_color2.Equals(Color.Empty) || _color3.Equals(Color.Empty))
                return "1c";
            else return "4c";
        }

        #endregion

    }
}
