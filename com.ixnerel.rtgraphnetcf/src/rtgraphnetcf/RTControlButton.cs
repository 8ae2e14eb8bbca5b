using System;
using System.Drawing;
using System.Windows.Forms;

using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
	/// <summary>
	/// A button that can act as a toggle, momentary or radio button.
	/// </summary>
	public class  RTControlButton : System.Windows.Forms.Button
	{
		private const int TOGGLE_BUTTON = 0;
		private const int REGULAR_BUTTON = 1;
		/// <summary>
		/// Button subtypes: 0 toggles on each press, 1 stays checked only while pressed, and 2 has
		/// no click behaviour here.
		/// </summary>
		private const int RADIO_GROUPID1_BUTTON = 2;

		internal bool buttonChecked = false;
		internal Color buttonCheckedColor = Color.Transparent;
		internal Color buttonCheckedTextColor = Color.Transparent;
		internal String buttonCheckedText = "";
		internal Color buttonUncheckedColor = Color.LightGray;
		internal Color buttonUncheckedTextColor = Color.Black;
		/// <summary>
		/// When the checked text is left empty, the unchecked text is also shown in the checked
		/// state.
		/// </summary>
		internal String buttonUncheckedText = "A";
		internal Font buttonFont = GraphObj.GetDefaultChartFont();
		internal int buttonSubtype = REGULAR_BUTTON;
	
	
		internal bool paintFlag;

		private void InstallEventHandles()
		{
			this.Click += new EventHandler(button_Click);
			this.MouseDown += new MouseEventHandler(button_MouseDown);
			this.MouseUp += new MouseEventHandler(button_MouseUp);
		}
		/// <summary>
		/// Performs error checking on all of the RTControlButton properties. This function
		/// is also called internally in all the RTControlButton chart functions.
		/// </summary>
		public int ErrorCheck(int nerror)
		{
			return 0;
		}
		private  void InitDefaults()
		{
			InstallEventHandles();
			buttonFont = this.Font;
		}
		/// <summary>
		/// Copies the properties of the source object to this object.
		/// </summary>
		public void Copy(RTControlButton source)
		{
			if (source != null)
			{
				buttonChecked = source.buttonChecked;

				buttonCheckedColor = source.buttonCheckedColor;
				buttonCheckedTextColor = source.buttonCheckedTextColor;
				buttonCheckedText = source.buttonCheckedText;
		 
				buttonUncheckedColor = source.buttonUncheckedColor;
				buttonUncheckedTextColor = source.buttonUncheckedTextColor;
				buttonUncheckedText = source.buttonUncheckedText;

				buttonFont = source.buttonFont;

			}
		}
		/// <summary>
		/// The default constructor for a RTControlButton object.
		/// </summary>
		public RTControlButton()
		{
			InitDefaults();


		}


		/// <summary>
		/// Constructor for a RTControlButton object of the specified button type.
		/// </summary>
		public RTControlButton(int buttontype)
		{
		   buttonSubtype = buttontype;
		   InitDefaults();


		}

		/// <summary>
		/// Called when the button is painted. Sets the text and text color
		/// matching the checked state of the button.
		/// </summary>
		/// <param name="e">
		/// PaintEventArgs
		/// </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Text and foreground color are set on every paint so that they always follow the
			// checked state.
			if (buttonChecked == true)
			{
				base.ForeColor = buttonCheckedTextColor;
				base.Text = buttonCheckedText;
			}
			else
			{
				base.ForeColor = buttonUncheckedTextColor;
				base.Text = buttonUncheckedText;
			}

			base.OnPaint(e);
		}
		
		/// <summary>
		/// Sets the colors and text of the button matching its checked state.
		/// </summary>
		protected void CFPaint()
		{
			if (buttonChecked == true)
			{
				BackColor = buttonCheckedColor;
				ForeColor = buttonCheckedTextColor;
				Text = buttonCheckedText;
			}
			else
			{
				BackColor = buttonUncheckedColor;
				ForeColor = buttonUncheckedTextColor;
				Text = buttonUncheckedText;
			}


		}

		/// <summary>
		/// This function will place the button in the "checked" state. If redraw is true, it will
		/// redraw the button in the "checked" state.
		/// </summary>
		/// <param name="redraw">
		/// Set to true to change the button to "checked" state and to redraw it.
		/// </param>
		public  void CheckButton(bool redraw)
		{
			buttonChecked = true;
			// Transparent marks a color that was never set. The first check replaces it for good
			// with a shadow of the unchecked color.
			if (buttonCheckedColor == Color.Transparent)
				buttonCheckedColor = RT3DFrame.CalcShadowColor(buttonUncheckedColor);
			if (buttonCheckedTextColor == Color.Transparent)
				buttonCheckedTextColor = buttonUncheckedTextColor;
			if (buttonCheckedText.Length == 0)
				buttonCheckedText = buttonUncheckedText;

			BackColor = buttonCheckedColor;
			if (redraw)
			{
				this.CFPaint();
				Invalidate();
			}
		}

		/// <summary>
		/// This function will place the button in the "unchecked" state. If redraw is true, it will
		/// redraw the button in the "unchecked" state.
		/// </summary>
		/// <param name="redraw">
		/// Set to true to change the button to "unchecked" state and to redraw it.
		/// </param>
		public  void UncheckButton(bool redraw)
		{
			buttonChecked = false;
			// Transparent colors and empty text leave the current control values unchanged.
			if (buttonUncheckedColor != Color.Transparent)
				this.BackColor = buttonUncheckedColor;
			if (buttonUncheckedTextColor != Color.Transparent)
				this.ForeColor = buttonUncheckedTextColor;
			if (buttonUncheckedText.Length > 0)
				this.Text = buttonUncheckedText;
			if (redraw)
			{
				CFPaint();
				Invalidate();
			}
		}

		/// <summary>
		/// This function is called when the user clicks the button.
		/// </summary>
		private void button_Click(object sender, System.EventArgs e)
		{

			switch(buttonSubtype)
			{
				case REGULAR_BUTTON:
					break;
				case TOGGLE_BUTTON:
					break;
				case RADIO_GROUPID1_BUTTON:
					break;
			}
		}

		/// <summary>
		/// This function is called when the user presses mouse down over the button. Depending on
		/// the button type, it will redraw the button in the "checked" or "unchecked" state.
		/// </summary>
		private void button_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch(buttonSubtype)
			{

				case REGULAR_BUTTON:
					{
						// Clearing first makes sure a momentary press always goes through the
						// check path, even if the button was already checked.
						if (buttonChecked == true)
								UncheckButton(false);
						CheckButton(true);
					}
					break;
				case TOGGLE_BUTTON:
					{
						if (buttonChecked == false)
							CheckButton(true);
						else
							UncheckButton(true);
					}
					break;
				case RADIO_GROUPID1_BUTTON:
					break;
			}	
		}

		/// <summary>
		/// This function is called when the user releases the mouse button. A regular button
		/// is redrawn in the "unchecked" state.
		/// </summary>
		private void button_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			switch(buttonSubtype)
			{
				case REGULAR_BUTTON:
					// Releasing a momentary button always clears it.
					UncheckButton(true);
					break;
				case TOGGLE_BUTTON:
					break;
				case RADIO_GROUPID1_BUTTON:
					break;
			}
		}

		#region properties

		public bool ButtonChecked
		{
			get
			{
				return buttonChecked;
			}
			set
			{
				if (value == true)
					CheckButton(true);
				else
					UncheckButton(true);
			}
		}
		
		public Color ButtonCheckedColor
		{
			// Reading the property fills in the default, so a later Transparent marker no longer
			// takes effect.
			get
			{
				Color ccolor = buttonCheckedColor;
				if (ccolor == Color.Transparent)
					ccolor = RT3DFrame.CalcShadowColor(buttonUncheckedColor);
				buttonCheckedColor = ccolor;
				return ccolor;		
			}
			set
			{
				buttonCheckedColor = value;
			}
		}

		public Color ButtonCheckedTextColor
		{
			get
			{
				Color ccolor = buttonCheckedTextColor;
				if (ccolor == Color.Transparent)
					ccolor = buttonUncheckedTextColor;
				buttonCheckedTextColor = ccolor;
				return ccolor;		
			}
			set
			{
				buttonCheckedTextColor = value;
			}
		}

		public String ButtonCheckedText
		{
			get
			{
				// Empty checked text falls back to the unchecked text and is stored, just as
				// CheckButton does.
				String s = buttonCheckedText;
				if (buttonCheckedText.Length == 0)
					s = buttonUncheckedText;
				buttonCheckedText = s;
				return s;		
			}
			set
			{
				buttonCheckedText = value;
			}
		}

		public Color ButtonUncheckedColor
		{
			get
			{
				return buttonUncheckedColor;		
			}
			set
			{
				buttonUncheckedColor = value;
			}
		}
	
		public Color ButtonUncheckedTextColor
		{
			get
			{
				return buttonUncheckedTextColor;		
			}
			set
			{
				buttonUncheckedTextColor = value;			
			}
		}
		public String ButtonUncheckedText
		{
			get
			{
				return buttonUncheckedText;
			}
			set
			{
				buttonUncheckedText = value;		
			}
		}

		public int ButtonSubtype
		{
			get
			{
				return buttonSubtype;
			}
			set
			{
				buttonSubtype = value;
			}
		}

		public Font ButtonFont
		{
			get
			{
				return buttonFont;
			}
			set
			{
				buttonFont = value;
				// Also applies the font to the control itself, so it is used for the button text.
				Font = buttonFont;
			}
		}
		#endregion
	}
}
