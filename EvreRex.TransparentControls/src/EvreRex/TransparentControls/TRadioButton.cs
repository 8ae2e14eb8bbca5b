using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using EvreRex.Common.Environment;

#pragma warning disable 1591
namespace EvreRex.TransparentControls
{
    /// <summary>
    /// Represents a transparent radio button control which transparency 
    /// gives a great variation of non-rectangle shape buttons.
    /// Use png or gif files (with opacity and transparency support).
    /// It supports: images from file, resources, arrays; colors; 3 states (on, off, unavailable) .
    /// Framework :NET CF 3.5  (WinCE 5.0 and WM 5.0)
    /// </summary>
    public class TRadioButton: TButtonBase
    {
        /// <summary>
        /// Defaults set here must match the ShouldSerialize and Reset methods below (Far text
        /// alignment, MiddleLeft image), or the designer will write out values that equal the
        /// defaults.
        /// </summary>
        public TRadioButton()
        {
            // Default caption comes from the shared string table, so it follows whatever
            // StringLookup returns for this key.
            Text = StringLookup.GetString(-976446602);
            Size = new Size(100, 20);
            TextAlignHorizontal = StringAlignment.Far;
            ImageAlignment = Alignment.MiddleLeft;
        }

        /// <summary>
        /// Occurs when the Checked state of the control changes.
        /// </summary>
        public event EventHandler CheckStateChanged;
		
		/// <summary>
		/// Raised only from the Checked setter, and only when the value actually changes, so
		/// handlers never see a repeat notification for the same state.
		/// </summary>
		private void OnCheckStateChanged()
		{
			if (CheckStateChanged != null)
			{
				CheckStateChanged(this, EventArgs.Empty);
			}
		}
		
        #region Properties
        #region Static Media Data/Properties
		/// <summary>
		/// Static defaults are shared by every TRadioButton in the process. Each state has three
		/// fields: a file name, a resource name and the loaded image. Drawing reads only the loaded
		/// image, and an instance's own image always takes precedence over it.
		/// </summary>
		private static string staticImageFileChecked;
		private static string staticImageResxChecked;
		private static DrawableImage staticImageResCacheChecked;
		private static string staticImageFileUnchecked;
		private static string staticImageResxUnchecked;
		private static DrawableImage staticImageResCacheUnchecked;
		private static string staticImageFileCheckedFocused;
		private static string staticImageResxCheckedFocused;
		private static DrawableImage staticImageResCacheCheckedFocused;
		private static string staticImageFileUncheckedFocused;
		private static string staticImageResxUncheckedFocused;
		private static DrawableImage staticImageResCacheUncheckedFocused;
		private static string staticImageFileCheckedDisabled;
		private static string staticImageResxCheckedDisabled;
		private static DrawableImage staticImageResCacheCheckedDisabled;
		private static string staticImageFileUncheckedDisabled;
		private static string staticImageResxUncheckedDisabled;
		private static DrawableImage staticImageResCacheUncheckedDisabled;

        /// <summary>
		/// Setting and/or Getting the Checked Image/Media Data: Transparent, can have alpha too (with file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageFileChecked
		{
			get { return staticImageFileChecked; }
			// Loading and caching are delegated, so the file name and the cached image are updated
			// together. Changing the default later affects every instance that has no image of its
			// own for this state.
			set { TImageButton.SetStaticImageFile(ref staticImageResCacheChecked, ref staticImageFileChecked, value); }
		}
		
		/// <summary>
		/// Setting and/or Getting the Checked Image/Media Data: Transparent, can have alpha too (with Resx resource file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageResxChecked
		{
	        get { return staticImageResxChecked; }
	        // Resource defaults are read from StaticAssemblyForResources, so that assembly must be
	        // assigned before any of the StaticImageResx setters run.
	        set { SetStaticResx(ref staticImageResCacheChecked,ref staticImageResxChecked,value);	}
		}
		
		/// <summary>
		/// Setting and/or Getting the Unchecked Image/Media Data: Transparent, can have alpha too (with file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageFileUnchecked
		{
	        get { return staticImageFileUnchecked; }
	        set { TImageButton.SetStaticImageFile(ref staticImageResCacheUnchecked, ref staticImageFileUnchecked, value); }
		}
		
		/// <summary>
		/// Setting and/or Getting the Unchecked Image/Media Data: Transparent, can have alpha too (with Resx Resource file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageResxUnchecked
		{
	        get { return staticImageResxUnchecked; }
	        set { SetStaticResx(ref staticImageResCacheUnchecked,ref staticImageResxUnchecked,value);	 }
		}

		/// <summary>
		/// Setting and/or Getting the Checked Focused Image/Media Data: Transparent, can have alpha too (with file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageFileCheckedFocused
		{
			get { return staticImageFileCheckedFocused; }
			set { TImageButton.SetStaticImageFile(ref staticImageResCacheCheckedFocused, ref staticImageFileCheckedFocused, value); }
		}
		
		/// <summary>
		/// Setting and/or Getting the Checked Focused Image/Media Data: Transparent, can have alpha too (with Resx resource file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageResxCheckedFocused
		{
	        get { return staticImageResxCheckedFocused; }
	        set { SetStaticResx(ref staticImageResCacheCheckedFocused,ref staticImageResxCheckedFocused,value);	}
		}
		
		/// <summary>
		/// Setting and/or Getting the Unchecked Focused Image/Media Data: Transparent, can have alpha too (with file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageFileUncheckedFocused
		{
	        get { return staticImageFileUncheckedFocused; }
	        set { TImageButton.SetStaticImageFile(ref staticImageResCacheUncheckedFocused, ref staticImageFileUncheckedFocused, value); }
		}
		
		/// <summary>
		/// Setting and/or Getting the Unchecked Focused Image/Media Data: Transparent, can have alpha too (with Resx Resource file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageResxUncheckedFocused
		{
	        get { return staticImageResxUncheckedFocused; }
	        set { SetStaticResx(ref staticImageResCacheUncheckedFocused,ref staticImageResxUncheckedFocused,value); }
		}

		/// <summary>
		/// Setting and/or Getting the Checked Disabled Image/Media Data: Transparent, can have alpha too (with file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageFileCheckedDisabled
		{
			get { return staticImageFileCheckedDisabled; }
			set { TImageButton.SetStaticImageFile(ref staticImageResCacheCheckedDisabled, ref staticImageFileCheckedDisabled, value); }
		}
		
		/// <summary>
		/// Setting and/or Getting the Checked Disabled Image/Media Data: Transparent, can have alpha too (with Resx resource file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageResxCheckedDisabled
		{
	        get { return staticImageResxCheckedDisabled; }
	        set { SetStaticResx(ref staticImageResCacheCheckedDisabled,ref staticImageResxCheckedDisabled,value);	}
		}
		
		/// <summary>
		/// Setting and/or Getting the Unchecked Disabled Image/Media Data: Transparent, can have alpha too (with file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageFileUncheckedDisabled
		{
	        get { return staticImageFileUncheckedDisabled; }
	        set { TImageButton.SetStaticImageFile(ref staticImageResCacheUncheckedDisabled, ref staticImageFileUncheckedDisabled, value); }
		}
		
		/// <summary>
		/// Setting and/or Getting the Unchecked Disabled Image/Media Data: Transparent, can have alpha too (with Resx Resource file name)
		/// If you change this static image, it will change the default image for every instance,
		/// however, the instance should not have its own image set already.
		/// </summary>
		public static string StaticImageResxUncheckedDisabled
		{
	        get { return staticImageResxUncheckedDisabled; }
	        set { SetStaticResx(ref staticImageResCacheUncheckedDisabled,ref staticImageResxUncheckedDisabled,value);	}
		}

		/// <summary>
		/// Setting and/or Getting the Assembly for the Control (usually passed by Constructor).
		/// </summary>
		public static Assembly StaticAssemblyForResources = null;
		#endregion //Static Properties
		

        #region Non Static (Local Instance Media Data/Properties)

		/// <summary>
        /// If True, clicking on the button will not move focus to it.
        /// </summary>
        public bool PreventFocus
        {
            // When true, OnMouseDown and OnMouseDownSimulate skip Focus(). The button still
            // becomes checked, but it keeps the unfocused image set.
            get { return preventFocus; }
            set { preventFocus = value; }
        }
		
        /// <include file='doc.xml' path='Types/ExButton/Property[@name="WrapperMode"]' />
        public WrapperMode WrapperMode
        {
            get { return wrapMode; }
            set
            {
                // Only a real change clears the image cache and repaints, so assigning the same
                // mode again costs nothing.
                if (wrapMode != value)
                {
                    wrapMode = value;
                    InvalidateImageCache();
                    Invalidate();
                }
            }
        }
		
        /// <summary>
        /// Returns TRUE if the WrapperMode property has been changed from the default.
        /// </summary>
        protected virtual bool ShouldSerializeWrapperMode()
        {
            return wrapMode != WrapperMode.Automatic; // Automatic is the initial setting.
        }		
		
		/// <summary>
		/// The Sound Resx for the button click music to be embedded in the assembly.
		/// It can be on byte array format or IO stream, depending on the Platform
		/// </summary>
		public string SoundResx
		{
			get { return soundResourceName; }
			set
			{
				// The name is always stored, but the stream is opened only at run time. In the
				// designer the property has no effect on playback data.
				soundResourceName = value;
				if (!IsDesignMode)
				{
					// The control owns the previous stream and disposes it before replacing it.
					// Assigning the same name twice therefore reopens the resource.
					if (soundStream != null)
					{ soundStream.Dispose(); soundStream = null; }
	
					// An empty name only releases the stream. Setting null is not filtered here
					// and is passed on to the name lookup.
					if (!string.Empty.Equals(soundResourceName))
					{
						// The resource is searched in the assembly that called this setter, not in
						// this library. Sound files must be embedded in the application assembly
						// that sets the property.
						Assembly anAssembly = Assembly.GetCallingAssembly();
						string resourceName = DrawableImage.GetResourceName(anAssembly, soundResourceName);
						soundStream = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName);
					}
				}
			}
		}
		
		public void LoadSoundFromByteArray(byte[] anArray)
		{
			// Clearing SoundResx first disposes any resource stream, so the byte array becomes the
			// only sound source.
			SoundResx = string.Empty;
			soundData = anArray;
		}

		
		/// <summary>
		/// Returns TRUE if the SoundResx property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeSoundResx()
		{
			return soundResourceName != null && soundResourceName.Length > 0;
		}

		/// <summary>
		/// True if the control is currently checked
		/// </summary>
        public bool Checked
        {
            // isArmed holds the checked state. isHighlighted is kept equal to it so the base class
            // draws a checked button as highlighted.
            get { return isArmed; }
            set
            {
				if(isArmed != value)
				{
					isArmed = value;
					isHighlighted = isArmed;
					// Checked and unchecked states use different images, so the cached image has
					// to be rebuilt before the repaint.
					InvalidateImageCache();
					Invalidate();
					// The event is raised after the repaint is requested, so handlers already see
					// the new Checked value.
					OnCheckStateChanged();
				}
            }
        }
		
        /// <summary>
        /// Returns TRUE if the Checked property is checked.
        /// </summary>
        protected virtual bool ShouldSerializeChecked()
        {
            return isArmed == true; 
        }
		
        /// <summary>
        /// Gets or sets the alignment of the image/background on the control.
        /// </summary>
        public Alignment ImageAlignment
        {
            get { return GetAlignment();  }
            set { SetAlignment(value); }
        }

        /// <summary>
        /// Returns TRUE if the ImageAlignment property has been changed from the default.
        /// </summary>
        protected virtual bool ShouldSerializeImageAlignment()
        {
            // MiddleLeft matches the value assigned in the constructor.
            return ImageAlignment != Alignment.MiddleLeft; // MiddleLeft is the default setting.
        }

        /// <summary>
        /// Resets the ImageAlignment property to its default value.
        /// </summary>
        public void ResetImageAlignment()
        {
            ImageAlignment = Alignment.MiddleLeft;
        }
		
		/// <summary>
		/// Time in milliseconds of the vibration period.
		/// If set to zero or not set, no vibration will be used.
		/// </summary>
		public int VibratePeriod
		{
			// The value is stored unchecked. Zero, the default, means no vibration.
			get { return vibratePeriod; }
			set { vibratePeriod = value;}
		}

		/// <summary>
		/// Returns TRUE if the VibratePeriod property has been changed from the default, that is, 0.
		/// </summary>
		protected virtual bool ShouldSerializeVibratePeriod()
		{
			return (vibratePeriod != 0);
		}

		/// <summary>
		/// Returns TRUE if the TextAlignHor has been changed from the default.
		/// </summary>
		protected override bool ShouldSerializeTextAlignHorizontal()
		{
			// Far is the value the constructor assigns, which places the text to the right of a
			// left-aligned image.
			return (stringFormat.Alignment != StringAlignment.Far); // Far is the initial setting.
		}

		/// <summary>
		/// Resets the control's horizontal text alignment property value to the default.
		/// </summary>
		public override void ResetTextAlignHorizontal()
		{
			stringFormat.Alignment = StringAlignment.Far;
		}

		/// <summary>
		/// Returns TRUE if the TextAlignVer has been changed from the default.
		/// </summary>
		protected override bool ShouldSerializeTextAlignVertical()
		{
			return (stringFormat.LineAlignment != StringAlignment.Center); // Center is the initial setting.
		}

		/// <summary>
		/// Resets the control's vertical text alignment property value to the default.
		/// </summary>
		public override void ResetTextAlignVertical()
		{
			stringFormat.LineAlignment = StringAlignment.Center;
		}
		#endregion //Non Static Data/Properties
        #endregion //Properties

        #region Image Unchecked
        /// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. It can be either file (FileName).
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// 
		/// When a file type is set, it will automaticaly set the Resx file name to an empty string.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageFileUnchecked
		{
			// Each image state has a file property and a Resx property that share one drawn icon.
			// Setting one source clears the name stored for the other, so only one of them is
			// serialized.
			get { return normalPath; }
			set
			{
				// normalResourceName holds the ImageResxUnchecked name. Clearing it here means the resource
				// name is dropped when a file name is set.
				normalResourceName = string.Empty;
				normalPath = value;
				// An empty name releases the current icon, if one was loaded, and stops.
				if (value == null || value.Length == 0)
				{
					if (GetBaseIcon() != null)
					{
						GetBaseIcon().Dispose();
						SetBaseIcon(null);
					}
					return;
				}
                //required during serialization, no designmode control there.  A design mode listener would be better.
                if (normalPath != null && IsDesignMode == false)
                {
					// File names are relative to the directory of the executing assembly. For
					// example, "img\\on.png" next to an app in "\\Program Files\\App" resolves to
					// "\\Program Files\\App\\img\\on.png".
					string s = GetAppPath();
					string fullpathname = s + "\\" + value;
					// A missing file is reported and the previous icon stays in place. The stored
					// name still changes.
					if (!File.Exists(fullpathname))
					{
						string msg = "The file '" + fullpathname + "' does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
						return;
					}
					// Without the PNG library, only .png files are loaded into an icon here. With
					// it, only the pixel size is recorded, and the image is drawn from the path
					// that SelectImagePath returns.
					if (!WinCESettings.UsePngLibrary)
					{
						try
						{
							// The extension check ignores case, so ".PNG" is accepted. Other
							// formats are reported and leave the current icon unchanged.
							string ext = Path.GetExtension(fullpathname).ToLower();
							if (ext != ".png")
							{
								string msg = "The file '" + fullpathname + "' is not a png.";
								ErrorReporter.Report(new ArgumentException(msg));
							}
							else
							{
								SetBaseIcon(DrawableImage.FromFile(fullpathname));
							}
						}

						catch (Exception)
						{
							string msg = "The file '" + fullpathname + "' is not a valid Bitmap mage format.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
					}
					else
					{
						normalSize = TButtonBase.GetImageSize(fullpathname);
					}
				}
			}
		}
		/// <summary>
		/// Returns TRUE if the ImageFileUnchecked property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageFileUnchecked()
		{
			return normalPath != null && !string.Empty.Equals(normalPath);
		}

		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. in Resx format. 
		/// It can be either file (FileName) or Resx resource file name.
		/// The string must represent the filename on deployed device, not folder name. 
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageResxUnchecked
		{
			get { return normalResourceName; }
			set
			{
				// normalPath holds the file name. Clearing it keeps only one source for the
				// unchecked image. It also means GetUnChecked(string) then returns an empty path.
				normalPath = string.Empty;
				normalResourceName = value;
				if (value == null || value.Length == 0)
				{
					if (GetBaseIcon() != null)
					{
						GetBaseIcon().Dispose();
						SetBaseIcon(null);
					}
					return;
				}
				// It must be during serialization - following line will return ...
				if (!IsDesignMode && value != null)
				{
					try
					{
						// This throws for a name containing invalid path characters. The catch
						// below reports that case along with decoding errors.
						string ext = Path.GetExtension(normalResourceName).ToLower();
						if (ext != ".png")
						{
							string msg = "The file '" + normalResourceName + "' is not a png.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
						else
						{
							// The resource is looked up in the assembly that invoked this setter,
							// so images must be embedded in the application assembly that assigns
							// the property.
							Assembly ourAssembly = Assembly.GetCallingAssembly();
							SetBaseIcon(DrawableImage.FromResource(ourAssembly, normalResourceName));
						}
					}

					catch (Exception)
					{
						string msg = "The file '" + normalResourceName + "' is not a valid Bitmap image format or does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
					}
				}
			}
		}
		
		/// <summary>
		/// Returns TRUE if the ImageResxUnchecked property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageResxUnchecked()
		{
			return normalResourceName != null && !string.Empty.Equals(normalResourceName);
		}
		
		/// <summary>
		/// Defaults to repainting immediately.
		/// </summary>
		public void LoadImageResxUncheckedFromAssembly(Assembly anAssembly, string aResourceName)
		{
			LoadImageResxUncheckedFromAssembly(anAssembly, aResourceName, true);
		}
		
		/// <summary>
		/// Pass false for aRepaintRequired when loading several images in a row, then refresh once
		/// at the end. The stored Resx name is not changed, so nothing is serialized for this
		/// image.
		/// </summary>
		public void LoadImageResxUncheckedFromAssembly(Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			// Replaces baseIcon directly through the ref parameter and bypasses SetBaseIcon.
			TButtonBase.LoadIconLayer(ref baseIcon, anAssembly, aResourceName, "Control: ");
			if (aRepaintRequired) RefreshControl(true);
		}

		/// <summary>
		/// Setting and/or Getting the Unchecked Focused Image/Media Data: Transparent, can have alpha too. It can be either file (FileName).
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageFileUncheckedFocused
		{
			get { return focusedPath; }
			set
			{
				// focusedResourceName holds the ImageResxUncheckedFocused name. Setting the file source
				// clears it.
				focusedResourceName = string.Empty;
				focusedPath = value;
				if (value == null || value.Length == 0)
				{
					if (GetFocusedIcon() != null)
					{
						GetFocusedIcon().Dispose();
						SetFocusedIcon(null);
					}
					return;
				}
                //required during serialization, no designmode control there.  A design mode listener would be better.
                if (focusedPath != null && IsDesignMode == false)
                {
					// Same path rule as ImageFileUnchecked: the name is relative to the executing
					// assembly's directory.
					string s = GetAppPath();
					string fullpathname = s + "\\" + value;
					if (!File.Exists(fullpathname))
					{
						string msg = "The file '" + fullpathname + "' does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
						return;
					}
					if (!WinCESettings.UsePngLibrary)
					{
						try
						{
							string ext = Path.GetExtension(fullpathname).ToLower();
							if (ext != ".png")
							{
								string msg = "The file '" + fullpathname + "' is not a png.";
								ErrorReporter.Report(new ArgumentException(msg));
							}
							else
							{
								SetFocusedIcon(DrawableImage.FromFile(fullpathname));
							}
						}
						catch (Exception)
						{
							string msg = "The file '" + fullpathname + "' is not a valid Bitmap image format or does not exist.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
					}
					else
					{
						// With the PNG library, only the size is kept for path-based drawing.
						focusedSize = TButtonBase.GetImageSize(fullpathname);
					}
				}
			}
		}

		/// <summary>
		/// Returns TRUE if the ImageFileUncheckedFocused property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageFileUncheckedFocused()
		{
			return focusedPath != null && !string.Empty.Equals(focusedPath);
		}

		/// <summary>
		/// Setting and/or Getting the Unchecked Focused Image/Media Data: Transparent, can have alpha too. It can be either file (FileName).
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageResxUncheckedFocused
		{
			get { return focusedResourceName; }
			set
			{
				// focusedPath holds the ImageFileUncheckedFocused name. Setting the resource
				// source clears it.
				focusedPath = string.Empty;
				focusedResourceName = value;
				if (value == null || value.Length == 0)
				{
					if (GetFocusedIcon() != null)
					{
						GetFocusedIcon().Dispose();
						SetFocusedIcon(null);
					}
					return;
				}
				// It must be during serialization - following line will return ...
				if (!IsDesignMode && value != null)
				{
					try
					{
						string ext = Path.GetExtension(focusedResourceName).ToLower();
						if (ext != ".png")
						{
							string msg = "The file '" + focusedResourceName + "' is not a png.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
						else
						{
							// The calling assembly supplies the resource, as in the other Resx
							// setters.
							Assembly ourAssembly = Assembly.GetCallingAssembly();
							SetFocusedIcon(DrawableImage.FromResource(ourAssembly, focusedResourceName));
						}
					}

					catch (Exception)
					{
						string msg = "The file '" + focusedResourceName + "' is not a valid Bitmap image format or does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
					}
				}
			}
		}

		/// <summary>
		/// Returns TRUE if the ImageResxUncheckedFocused property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageResxUncheckedFocused()
		{
			return focusedResourceName != null && !string.Empty.Equals(focusedResourceName);
		}

		public void LoadImageResxUncheckedFocusedFromAssembly(Assembly anAssembly, string aResourceName)
		{
			LoadImageResxUncheckedFocusedFromAssembly(anAssembly, aResourceName, true);
		}
		
		public void LoadImageResxUncheckedFocusedFromAssembly(Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			// Writes focusedIcon directly and leaves the stored names untouched.
			TButtonBase.LoadIconLayer(ref focusedIcon, anAssembly, aResourceName, "Control: ");
			if (aRepaintRequired) RefreshControl(true);
		}
		#endregion //Image Unchecked

		#region Image Checked
		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. It can be either file (FileName).
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageFileChecked
		{
			get { return pressedPath; }
			set
			{
				// pressedResourceName holds the ImageResxChecked name. Setting the file source clears
				// it.
				pressedResourceName = string.Empty;
				pressedPath = value;
				if (value == null || value.Length == 0)
				{
					if (GetPressedIcon() != null)
					{
						GetPressedIcon().Dispose();
						SetPressedIcon(null);
					}
					return;
				}
                //required during serialization, no designmode control there.  A design mode listener would be better.
                if (pressedPath != null && IsDesignMode == false)
                {
					// Same path rule as ImageFileUnchecked: the name is relative to the executing
					// assembly's directory.
					string s = GetAppPath();
					string fullpathname = s + "\\" + value;
					if (!File.Exists(fullpathname))
					{
						string msg = "The file '" + fullpathname + "' does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
						return;
					}

					if (!WinCESettings.UsePngLibrary)
					{
						try
						{
							string ext = Path.GetExtension(fullpathname).ToLower();
							if (ext != ".png")
							{
								string msg = "The file '" + fullpathname + "' is not a png.";
								ErrorReporter.Report(new ArgumentException(msg));
							}
							else
							{
								SetPressedIcon(DrawableImage.FromFile(fullpathname));
							}
						}
						catch (Exception)
						{
							string msg = "The file '" + pressedPath + "' is not a valid Bitmap image format or does not exist.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
					}
					else
					{
						// With the PNG library, only pressedSize is recorded. GetChecked(string)
						// pairs it with pressedPath.
						pressedSize = TButtonBase.GetImageSize(fullpathname);
					}
				}
			}
		}
		    /// <summary>
		    /// Returns TRUE if the ImageFileChecked property has been changed from the default.
		    /// </summary>
		    protected virtual bool ShouldSerializeImageFileChecked()
		    {
			    return pressedPath != null && !string.Empty.Equals(pressedPath);
		    }
		
		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. in Resx format. 
		/// It can be either file (FileName) or Resx resource file name.
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageResxChecked
		{
			get { return pressedResourceName; }
			set
			{
				// pressedPath holds the ImageFileChecked name. Setting the resource source clears
				// it, so GetChecked(string) falls back to the unchecked path.
				pressedPath = string.Empty;
				pressedResourceName = value;
				if (value == null || value.Length == 0)
				{
					if (GetPressedIcon() != null)
					{
						GetPressedIcon().Dispose();
						SetPressedIcon(null);
					}
					return;
				}
				// It must be during serialization - following line will return ...
				if (!IsDesignMode && value != null)
				{
					try
					{
						string ext = Path.GetExtension(pressedResourceName).ToLower();
						if (ext != ".png")
						{
							string msg = "The file '" + pressedResourceName + "' is not a png.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
						else
						{
							// The calling assembly supplies the resource, as in the other Resx
							// setters.
							Assembly ourAssembly = Assembly.GetCallingAssembly();
							SetPressedIcon(DrawableImage.FromResource(ourAssembly, pressedResourceName));
						}
					}

					catch (Exception)
					{
						string msg = "The file '" + pressedResourceName + "' is not a valid Bitmap image format or does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
					}
				}
			}
		}

		/// <summary>
		/// Returns TRUE if the ImageResxChecked property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageResxChecked()
		{
			return pressedResourceName != null && !string.Empty.Equals(pressedResourceName);
		}
		
		public void LoadImageResxCheckedFromAssembly(Assembly anAssembly, string aResourceName)
		{
			LoadImageResxCheckedFromAssembly(anAssembly, aResourceName, true);
		}
		
		public void LoadImageResxCheckedFromAssembly(Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			// Writes pressedIcon directly and leaves the stored names untouched.
			TButtonBase.LoadIconLayer(ref pressedIcon, anAssembly, aResourceName, "Control: ");
			if (aRepaintRequired) RefreshControl(true);
		}

		/// <summary>
		/// Setting and/or Getting the Checked Focused Image/Media Data: Transparent, can have alpha too. It can be either file (FileName).
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageFileCheckedFocused
		{
			get { return focusedPressedPath; }
			set
			{
				// focusedPressedResourceName holds the ImageResxCheckedFocused name. Setting the file source
				// clears it.
				focusedPressedResourceName = string.Empty;
				focusedPressedPath = value;
				if (value == null || value.Length == 0)
				{
					if (GetFocusedPressedIcon() != null)
					{
						GetFocusedPressedIcon().Dispose();
						SetFocusedPressedIcon(null);
					}
					return;
				}
                //required during serialization, no designmode control there.  A design mode listener would be better.
                if (focusedPressedPath != null && IsDesignMode == false)
                {
					// Same path rule as ImageFileUnchecked: the name is relative to the executing
					// assembly's directory.
					string s = GetAppPath();
					string fullpathname = s + "\\" + value;
					if (!File.Exists(fullpathname))
					{
						string msg = "The file '" + fullpathname + "' does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
						return;
					}

					if (!WinCESettings.UsePngLibrary)
					{
						try
						{
							string ext = Path.GetExtension(fullpathname).ToLower();
							if (ext != ".png")
							{
								string msg = "The file '" + fullpathname + "' is not a png.";
								ErrorReporter.Report(new ArgumentException(msg));
							}
							else
							{
								SetFocusedPressedIcon(DrawableImage.FromFile(fullpathname));
							}
						}
						catch (Exception)
						{
							string msg = "The file '" + focusedPressedPath + "' is not a valid Bitmap image format or does not exist.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
					}
					else
					{
						// With the PNG library, only the size is kept. GetFocusedChecked(string)
						// pairs it with focusedPressedPath.
						focusedPressedSize = TButtonBase.GetImageSize(fullpathname);
					}
				}
			}
		}

		/// <summary>
		/// Returns TRUE if the ImageFileCheckedFocused property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageFileCheckedFocused()
		{
			return focusedPressedPath != null && !string.Empty.Equals(focusedPressedPath);
		}

		/// <summary>
		/// Setting and/or Getting the Checked Focused Image/Media Data: Transparent, can have alpha too. It can be either file (FileName).
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageResxCheckedFocused
		{
			get { return focusedPressedResourceName; }
			set
			{
				// focusedPressedPath holds the file name. Setting the resource source clears it.
				focusedPressedPath = string.Empty;
				focusedPressedResourceName = value;
				if (value == null || value.Length == 0)
				{
					if (GetFocusedPressedIcon() != null)
					{
						GetFocusedPressedIcon().Dispose();
						SetFocusedPressedIcon(null);
					}
					return;
				}
				// It must be during serialization - following line will return ...
				if (!IsDesignMode && value != null)
				{
					try
					{
						string ext = Path.GetExtension(focusedPressedResourceName).ToLower();
						if (ext != ".png")
						{
							string msg = "The file '" + focusedPressedResourceName + "' is not a png.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
						else
						{
							// The calling assembly supplies the resource, as in the other Resx
							// setters.
							Assembly ourAssembly = Assembly.GetCallingAssembly();
							SetFocusedPressedIcon(DrawableImage.FromResource(ourAssembly, focusedPressedResourceName));
						}
					}

					catch (Exception)
					{
						string msg = "The file '" + focusedPressedResourceName + "' is not a valid Bitmap image format or does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
					}
				}
			}
		}
		/// <summary>
		/// Returns TRUE if the ImageResxCheckedFocused property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageResxCheckedFocused()
		{
			return focusedPressedResourceName != null && !string.Empty.Equals(focusedPressedResourceName);
		}
		
		public void LoadImageResxCheckedFocusedFromAssembly(Assembly anAssembly, string aResourceName)
		{
			LoadImageResxCheckedFocusedFromAssembly(anAssembly, aResourceName, true);
		}
		
		public void LoadImageResxCheckedFocusedFromAssembly(Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			// Writes focusedPressedIcon directly and leaves the stored names untouched.
			TButtonBase.LoadIconLayer(ref focusedPressedIcon, anAssembly, aResourceName, "Control: ");
			if (aRepaintRequired) RefreshControl(true);
		}

		#endregion //Image Checked

		#region Image Checked Disabled
		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. It can be either file (FileName).
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageFileCheckedDisabled
		{
			get { return disabledPressedPath; }
			set
			{
				// disabledPressedResourceName holds the ImageResxCheckedDisabled name. Setting the file source
				// clears it.
				disabledPressedResourceName = string.Empty;
				disabledPressedPath = value;
				if (value == null || value.Length == 0)
				{
					if (GetAltIcon() != null)
					{
						GetAltIcon().Dispose();
						SetAltIcon(null);
					}
					return;
				}
                //required during serialization, no designmode control there.  A design mode listener would be better.
                if (disabledPressedPath != null && IsDesignMode == false)
                {
					// Same path rule as ImageFileUnchecked: the name is relative to the executing
					// assembly's directory.
					string s = GetAppPath();
					string fullpathname = s + "\\" + value;
					if (!File.Exists(fullpathname))
					{
						string msg = "The file '" + fullpathname + "' does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
						return;
					}

					if (!WinCESettings.UsePngLibrary)
					{
						try
						{
							string ext = Path.GetExtension(fullpathname).ToLower();
							if (ext != ".png")
							{
								string msg = "The file '" + fullpathname + "' is not a png.";
								ErrorReporter.Report(new ArgumentException(msg));
							}
							else
							{
								SetAltIcon(DrawableImage.FromFile(fullpathname));
							}
						}
						catch (Exception)
						{
							string msg = "The file '" + disabledPressedPath + "' is not a valid Bitmap image format or does not exist.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
					}
					else
					{
						// With the PNG library, the checked-disabled size goes into disabledPressedSize.
						// GetDisabledChecked(string) reads it back from there.
						disabledPressedSize = TButtonBase.GetImageSize(fullpathname);
					}
				}
			}
		}
		/// <summary>
		/// Returns TRUE if the ImageFileCheckedDisabled property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageFileCheckedDisabled()
		{
			return disabledPressedPath != null && !string.Empty.Equals(disabledPressedPath);
		}

		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. in Resx format. 
		/// It can be either file (FileName) or Resx resource file name.
		/// The string must represent the filename on deployed device, not folder name. 
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageResxCheckedDisabled
		{
			get { return disabledPressedResourceName; }
			set
			{
				// disabledPressedPath holds the file name. Setting the resource source clears
				// it.
				disabledPressedPath = string.Empty;
				disabledPressedResourceName = value;
				if (value == null || value.Length == 0)
				{
					if (GetAltIcon() != null)
					{
						GetAltIcon().Dispose();
						SetAltIcon(null);
					}
					return;
				}
				// It must be during serialization - following line will return ...
				if (!IsDesignMode && value != null)
				{
					try
					{
						string ext = Path.GetExtension(disabledPressedResourceName).ToLower();
						if (ext != ".png")
						{
							string msg = "The file '" + disabledPressedResourceName + "' is not a png.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
						else
						{
							// The calling assembly supplies the resource, as in the other Resx
							// setters.
							Assembly ourAssembly = Assembly.GetCallingAssembly();
							SetAltIcon(DrawableImage.FromResource(ourAssembly, disabledPressedResourceName));
						}
					}

					catch (Exception)
					{
						string msg = "The file '" + disabledPressedResourceName + "' is not a valid Bitmap image format or does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
					}
				}
			}
		}
		/// <summary>
		/// Returns TRUE if the ImageResxCheckedDisabled property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageResxCheckedDisabled()
		{
			return disabledPressedResourceName != null && !string.Empty.Equals(disabledPressedResourceName);
		}
		
		public void LoadImageResxCheckedDisabledFromAssembly(Assembly anAssembly, string aResourceName)
		{
			LoadImageResxCheckedDisabledFromAssembly(anAssembly, aResourceName, true);
		}
		
		public void LoadImageResxCheckedDisabledFromAssembly(Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			// Writes altIcon, the checked-disabled icon, directly and leaves the stored names
			// untouched.
			TButtonBase.LoadIconLayer(ref altIcon, anAssembly, aResourceName, "Control: ");
			if (aRepaintRequired) RefreshControl(true);
		}
		#endregion //Image Checked Disabled

		#region Image Unchecked Disabled
		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. It can be either file (FileName).
		/// The string must represent the filename on deployed device, not folder name.
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageFileUncheckedDisabled
		{
			get { return disabledPath; }
			set
			{
				// disabledResourceName holds the ImageResxUncheckedDisabled name. Setting the file source
				// clears it.
				disabledResourceName = string.Empty;
				disabledPath = value;
				if (value == null || value.Length == 0)
				{
					if (GetDisabledIcon() != null)
					{
						GetDisabledIcon().Dispose();
						SetDisabledIcon(null);
					}
					return;
				}
                //required during serialization, no designmode control there.  A design mode listener would be better.
                if (disabledPath != null && IsDesignMode == false)
                {
					// Same path rule as ImageFileUnchecked: the name is relative to the executing
					// assembly's directory.
					string s = GetAppPath();
					string fullpathname = s + "\\" + value;
					if (!File.Exists(fullpathname))
					{
						string msg = "The file '" + fullpathname + "' does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
						return;
					}

					if (!WinCESettings.UsePngLibrary)
					{
						try
						{
							string ext = Path.GetExtension(fullpathname).ToLower();
							if (ext != ".png")
							{
								string msg = "The file '" + fullpathname + "' is not a png.";
								ErrorReporter.Report(new ArgumentException(msg));
							}
							else
							{
								SetDisabledIcon(DrawableImage.FromFile(fullpathname));
							}
						}
						catch (Exception)
						{
							string msg = "The file '" + disabledPath + "' is not a valid Bitmap image format or does not exist.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
					}
					else
					{
						// With the PNG library, only disabledSize is recorded for the
						// unchecked-disabled path.
						disabledSize = TButtonBase.GetImageSize(fullpathname);
					}
				}
			}
		}

		/// <summary>
		/// Returns TRUE if the ImageFileUncheckedDisabled property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageFileUncheckedDisabled()
		{
			return disabledPath != null && !string.Empty.Equals(disabledPath);
		}

		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. in Resx format. 
		/// It can be either file (FileName) or Resx resource file name.
		/// The string must represent the filename on deployed device, not folder name. 
		/// The designer will load it into designer and deployment will save it to the device.
		/// Using this option dynamically will not deploy to device and may not work.
		/// </summary>
		public string ImageResxUncheckedDisabled
		{
			get { return disabledResourceName; }
			set
			{
				// disabledPath holds the file name. Setting the resource source clears it.
				disabledPath = string.Empty;
				disabledResourceName = value;
				if (value == null || value.Length == 0)
				{
					if (GetDisabledIcon() != null)
					{
						GetDisabledIcon().Dispose();
						SetDisabledIcon(null);
					}
					return;
				}
				// It must be during serialization - following line will return ...
				if (!IsDesignMode && value != null)
				{
					try
					{
						string ext = Path.GetExtension(disabledResourceName).ToLower();
						if (ext != ".png")
						{
							string msg = "The file '" + disabledResourceName + "' is not a png.";
							ErrorReporter.Report(new ArgumentException(msg));
						}
						else
						{
							// The calling assembly supplies the resource, as in the other Resx
							// setters.
							Assembly ourAssembly = Assembly.GetCallingAssembly();
							SetDisabledIcon(DrawableImage.FromResource(ourAssembly, disabledResourceName));
						}
					}

					catch (Exception)
					{
						string msg = "The file '" + disabledResourceName + "' is not a valid Bitmap image format or does not exist.";
						ErrorReporter.Report(new ArgumentException(msg));
					}
				}
			}
		}
		
		/// <summary>
		/// Returns TRUE if the ImageResxUncheckedDisabled property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageResxUncheckedDisabled()
		{
			return disabledResourceName != null && !string.Empty.Equals(disabledResourceName);
		}
		
		public void LoadImageResxUncheckedDisabledFromAssembly(Assembly anAssembly, string aResourceName)
		{
			LoadImageResxUncheckedDisabledFromAssembly(anAssembly, aResourceName, true);
		}
		
		public void LoadImageResxUncheckedDisabledFromAssembly(Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			// Writes disabledIcon directly and leaves the stored names untouched.
			TButtonBase.LoadIconLayer(ref disabledIcon, anAssembly, aResourceName, "Control: ");
			if (aRepaintRequired) RefreshControl(true);
		}

		#endregion //Image Unchecked Disabled

		/// <summary>
		/// Loads the Checked image from Array.
		/// The image is passed in byte array in bitmap format.
        /// </summary>
		public void LoadImageCheckedFromArray(byte[] aData)
		{
			// A null array is ignored and the current icon stays. No file or Resx name is stored,
			// so array-loaded images are never serialized.
			if (aData == null) return;
			// Arrays are decoded only at run time. In the designer the call does nothing.
			if (!IsDesignMode) 
			{
				try
				{ 
					// Decoding errors are reported through ErrorReporter with the control name,
					// and the previous icon is kept.
					SetPressedIcon(DrawableImage.FromBytes(aData)); 
				}
				catch (Exception e)
				{
					string msg = "The Control: " + Name + ", Error: " + e.Message;
					ErrorReporter.Report(new ArgumentException(msg));
				}
			}
		}

		/// <summary>
		/// Loads the Focused Checked image from Array.
		/// The image is passed in byte array in bitmap format.
        /// </summary>
		public void LoadImageCheckedFocusedFromArray(byte[] aData)
		{
			if (aData == null) return;
			if (!IsDesignMode) 
			{
				try
				{ 
					// Same rules as LoadImageCheckedFromArray, applied to the checked-focused
					// icon.
					SetFocusedPressedIcon(DrawableImage.FromBytes(aData)); 
				}
				catch (Exception e)
				{
					string msg = "The Control: " + Name + ", Error: " + e.Message;
					ErrorReporter.Report(new ArgumentException(msg));
				}
			}
		}

        /// <summary>
		/// Loads the Unchecked image from Array.
		/// The image is passed in byte array in bitmap format.
        /// </summary>
		public void LoadImageUncheckedFromArray(byte[] aData)
		{
			if (aData == null) return;
			if (!IsDesignMode) 
			{
				try
				{ 
					// Same rules as LoadImageCheckedFromArray, applied to the unchecked icon.
					SetBaseIcon(DrawableImage.FromBytes(aData)); 
				}
				catch (Exception e)
				{
					string msg = "The Control: " + Name + ", Error: " + e.Message;
					ErrorReporter.Report(new ArgumentException(msg));
				}
			}
		}
		
		/// <summary>
		/// Loads the Unchecked Focused image from Array.
		/// The image is passed in byte array in bitmap format.
        /// </summary>
		public void LoadImageUncheckedFocusedFromArray(byte[] aData)
		{
			if (aData == null) return;
			if (!IsDesignMode) 
			{
				try
				{ 
					// Same rules as LoadImageCheckedFromArray, applied to the unchecked-focused
					// icon.
					SetFocusedIcon(DrawableImage.FromBytes(aData)); 
				}
				catch (Exception e)
				{
							string msg = "The Control: " + Name + ", Error: " + e.Message;
							ErrorReporter.Report(new ArgumentException(msg));
				}
			}
		}
		
		/// <summary>
		/// Loads the Checked Disabled image from Array.
		/// The image is passed in byte array in bitmap format.
        /// </summary>
		public void LoadImageCheckedDisabledFromArray(byte[] aData)
		{
			if (aData == null) return;
			if (!IsDesignMode) 
			{
				try
				{ 
					// Same rules as LoadImageCheckedFromArray, applied to the checked-disabled
					// icon altIcon.
					SetAltIcon(DrawableImage.FromBytes(aData)); 
				}  
				catch (Exception e) 
				{
							string msg = "The Control: " + Name + ", Error: " + e.Message;
							ErrorReporter.Report(new ArgumentException(msg));
				}
			}
		}

		/// <summary>
		/// Loads the Unchecked Disabled image from Array.
		/// The image is passed in byte array in bitmap format.
        /// </summary>
		public void LoadImageUncheckedDisabledFromArray(byte[] aData)
		{
			if (aData == null) return;
			if (!IsDesignMode) 
			{
				try
				{ 
					// Same rules as LoadImageCheckedFromArray, applied to the unchecked-disabled
					// icon.
					SetDisabledIcon(DrawableImage.FromBytes(aData)); 
				}
				catch (Exception e) 
				{
					string msg = "The Control: " + Name + ", Error: " + e.Message;
					ErrorReporter.Report(new ArgumentException(msg));
				}
			}
		}
		
		#region Bitmaps

		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. 
		/// It can be either file (FileName), Resx file name or Bitmap.
		/// The designer will load it into designer and deployment will save it to the device.
		/// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Bitmap ImageUnchecked
		{
            // Returns the cached bitmap, so the value can change whenever the image cache is
            // invalidated.
            get { return GetCachedImage(); }
			// A null value is ignored, so designer initialization that assigns null cannot discard
			// an existing image. Non-null values go through ImageUncheckedDesignerOnly, which
			// serializes them.
			set
            {
                //there was assigned value during designer initalization
                if (value != null)
                    ImageUncheckedDesignerOnly = value;
            }
		}
        
		/// <summary>
		/// The ImageUnchecked property is never serialized.
		/// </summary>
		protected virtual bool ShouldSerializeImageUnchecked()
		{
			return false;
		}




		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. 
		/// It can be either file (FileName), Resx file name or Bitmap.
		/// The designer will load it into designer and deployment will save it to the device.
		/// </summary>
		public Bitmap ImageUncheckedDesignerOnly
		{
			get { return GetCachedImage(); }
			set
            {
                // The control owns the cached bitmap. The old one is disposed before the new one
                // is stored, so callers must not keep using a bitmap they assigned earlier.
                if (GetCachedImage() != null && GetCachedImage() != value)
                {
                    GetCachedImage().Dispose();
					SetCachedImage(null);
                }

                SetCachedImage(value);
                
				// At run time no repaint is requested here. Only the designer shows the change
				// immediately.
				if(!IsDesignMode)
					return;
					
				// After drag'n'drop or any changes on the control - you can see the result immediately :)
				Invalidate();
            }
		}

		/// <summary>
		/// Returns TRUE if an unchecked image is set.
		/// </summary>
		protected virtual bool ShouldSerializeImageUncheckedDesignerOnly()
		{
			return GetCachedImage() != null; 
		}

		
		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. 
		/// It can be either file (FileName), Resx file name or Bitmap.
		/// The designer will load it into designer and deployment will save it to the device.
		/// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Bitmap ImageChecked
		{
            // Returns pressedFallbackImage directly, with no caching step.
            get { return pressedFallbackImage; }
			set
            {
                //there was assigned value during designer initalization
                if (value != null)
                    ImageCheckedDesignerOnly = value;
            }
		}
        
		/// <summary>
		/// The ImageChecked property is never serialized.
		/// </summary>
		protected virtual bool ShouldSerializeImageChecked()
		{
			return false;
		}




		/// <summary>
		/// Setting and/or Getting the Image/Media Data: Transparent, can have alpha too. 
		/// It can be either file (FileName), Resx file name or Bitmap.
		/// The designer will load it into designer and deployment will save it to the device.
		/// </summary>
		public Bitmap ImageCheckedDesignerOnly
		{
			get { return pressedFallbackImage; }
			set
            {
                // The control owns pressedFallbackImage. The previous bitmap is disposed, unless
                // it is the same object as the new value.
                if (pressedFallbackImage != null && pressedFallbackImage != value)
                {
                    pressedFallbackImage.Dispose();
					pressedFallbackImage = null;
                }

                pressedFallbackImage = value;
                
				if(!IsDesignMode)
					return;
					
				// After drag'n'drop or any changes on the control - you can see the result immediately :)
				Invalidate();
            }
		}
        
		/// <summary>
		/// Returns TRUE if the ImageCheckedDesignerOnly property has been changed from the default.
		/// </summary>
		protected virtual bool ShouldSerializeImageCheckedDesignerOnly()
		{
			return pressedFallbackImage != null;
		}
		
		#endregion
		
		#region - Mouse Events (override) -
		/// <summary>
		/// Pretends the physical button is pressed - moves the button visually to "pressed"
		/// position and back to "unpressed" position after a certain time. This routine
		/// is time consuming, but may be useful in some cases.
		/// </summary>
		/// <param name="pressedTimeout">The milliseconds during which the control is in
		/// "pressed" state between changing to "pressed" and back to "unpressed" position.</param>
		public void PerformClick(int pressedTimeout)
		{
			// A disabled control ignores the call. There is no mouse-up step, so neither sound nor
			// vibration is played.
			if (Enabled) 
            { 
                OnMouseDownSimulate();
                // Blocks the calling thread, usually the UI thread, for pressedTimeout
                // milliseconds, and no painting happens during that time.
                Thread.Sleep(pressedTimeout);
            } 
		}


		/// <include file='doc.xml' path='Types/TButton/Methodindex[@name="OnMouseDown"]/*' />
		protected override void OnMouseDown(MouseEventArgs e){
			// Only the left button checks the control. Other buttons skip the base handler as
			// well.
			if(e.Button != MouseButtons.Left){ return; }
            // Siblings are cleared and this button is checked before focus moves. The focus
            // repaint then already shows the checked image.
            MakeItIndependentFromSib();
				if (!PreventFocus)
				{
					Focus();	// Set the focus to this control; this might cause it to move to top
				}
			
            base.OnMouseDown(e);
        }
		/// <summary>
		/// The same steps as OnMouseDown, without calling the base handler.
		/// </summary>
		protected void OnMouseDownSimulate(){
            MakeItIndependentFromSib();
				if (!PreventFocus)
				{
					Focus();	// Set the focus to this control; this might cause it to move to top
				}
        }

		/// <include file='doc.xml' path='Types/TButton/Methodindex[@name="OnMouseMove"]/*' />
		protected override void OnMouseMove(MouseEventArgs e){
			// Moves without the left button pressed are dropped before the base class sees them.
			if(e.Button != MouseButtons.Left){ return; }
			
			base.OnMouseMove(e);
		}
		
        /// <include file='doc.xml' path='Types/TButton/Methodindex[@name="OnMouseUp"]/*' />
		protected override void OnMouseUp(MouseEventArgs e){
		    if(e.Button != MouseButtons.Left){ return; }
		    
		    // Feedback happens on release, and only for the left button. With VibratePeriod at 0,
		    // no vibration is expected.
		    Vibrate();
		    PlaySound();
		    
            base.OnMouseUp(e);
		}
		
        /// <summary>
        /// if this is radio button, use parent to set all radio buttons to unchecked and checkout this one.
        /// </summary>
		private void MakeItIndependentFromSib(){
        	// A control without a parent cannot join a group, so clicking it does not check it
        	// either.
        	if(Parent == null){ return; }
				// The group is every TRadioButton directly in the same Parent.Controls collection.
				// Put buttons in separate containers to get separate groups. Each button that
				// actually changes raises its own CheckStateChanged.
				for(int i= 0; i< Parent.Controls.Count; i++){
					if(Parent.Controls[i] is TRadioButton){
						TRadioButton radio = Parent.Controls[i] as TRadioButton;
						// Compared by reference, so another instance in an equal state is still
						// treated as a sibling and cleared.
						if(object.ReferenceEquals(this, radio)){
						 		Checked = true;
						}else{
							radio.Checked = false;
						}
					}
				}
        }
		#endregion //- Mouse Events (override) -
		
		#region - Keyboard Events (override) -
		
		
		/// <include file='doc.xml' path='Types/TButton/Methodindex[@name="OnGotFocus"]/*' />
		protected override void OnGotFocus(EventArgs e)
		{
			// Focused and unfocused states use different images, so the cache must be rebuilt when
			// focus changes.
			InvalidateImageCache(); // In case alignment is set to from Designer, calculate new values
			Invalidate(); // Force control to repaint
			base.OnGotFocus(e);
		}
		
		/// <include file='doc.xml' path='Types/TButton/Methodindex[@name="OnLostFocus"]/*' />
		protected override void OnLostFocus(EventArgs e)
		{
			// Same reason as OnGotFocus: losing focus switches back to the unfocused image.
			InvalidateImageCache(); // In case alignment is set to from Designer, calculate new values
			Invalidate(); // Force control to repaint
			base.OnLostFocus(e);
		}

		#endregion //- Keyboard Events (override) -

		/// <summary>
		/// Gets the image and image rectangular coordinates to be drawn
		/// </summary>
		/// <param name="currentimage">Current image name</param>
		/// <param name="currentbmp">Current bitmap handle. For Png images, this is not the Bitmap</param>
		internal override void SelectImage(ref DrawableImage currentimage, ref Bitmap currentbmp)
		{
			// Priority is Enabled, then Focused, then Checked, so a disabled control never shows a
			// focused image. Each getter falls back from the instance icon to the static default
			// and then to the plain state.
			if(!Enabled)
			{ 
				if (isArmed) 
				{    GetDisabledChecked(ref currentimage, ref currentbmp);  }
				else
				{    GetDisabledUnchecked(ref currentimage, ref currentbmp);    }
			}
			else if(Focused)
			{
				if(isArmed)
				{ 
					GetFocusedChecked(ref currentimage, ref currentbmp);	
				}
				else
				{ 
					GetFocusedUnChecked(ref currentimage, ref currentbmp);
				}
			}
			else 
			{
				if (isArmed) 
				{     GetChecked(ref currentimage, ref currentbmp);  }
				else
				{    GetUnChecked(ref currentimage, ref currentbmp);    }
			}
			
		}

		/// <summary>
		/// Gets the image file name and image size to be drawn
		/// </summary>
		/// <param name="currentimagerectsize">Current image size</param>
		internal override string SelectImagePath(out Size currentimagerectsize)
		{
			// Starts as empty, so when no unchecked path is set the caller receives an empty
			// string with Size.Empty.
			string currentimage = string.Empty;
			if(!Enabled)
			{ 
				if (isArmed) 
				{    GetDisabledChecked(ref currentimage, out currentimagerectsize);  }
				else
				{    GetDisabledUnchecked(ref currentimage, out currentimagerectsize);    }
			}
			else if(Focused)
			{
				if(isArmed)
				{ 
					GetFocusedChecked(ref currentimage, out currentimagerectsize);	
				}
				else
				{ 
					GetFocusedUnChecked(ref currentimage, out currentimagerectsize);
				}
			}
			else 
			{
				if (isArmed) 
				{     GetChecked(ref currentimage, out currentimagerectsize);  }
				else
				{    GetUnChecked(ref currentimage, out currentimagerectsize);    }
			}
			return currentimage;
		}
		
		/// <summary>
		/// Fallback order: own icon, then the static default, then the enabled unchecked image.
		/// </summary>
		private void GetDisabledUnchecked(ref DrawableImage currentimage, ref Bitmap currentbmp)
		{
			if(disabledIcon != null)
			{
				currentimage =  disabledIcon;
				// Both disabled states share the disabledImage bitmap slot.
				currentbmp = disabledImage;
			}
			else if(staticImageResCacheUncheckedDisabled != null)
			{
				currentimage =  staticImageResCacheUncheckedDisabled;
				currentbmp = disabledImage;
			}
			// else fall trough
			else
			{
				GetUnChecked(ref currentimage, ref currentbmp);
			}
		}
		
		/// <summary>
		/// Fallback order: own icon, then the static default, then the enabled checked chain. That
		/// chain may end at the unchecked image.
		/// </summary>
		private void GetDisabledChecked(ref DrawableImage currentimage, ref Bitmap currentbmp)
		{
			if(altIcon != null)
			{
				currentimage =  altIcon;
				currentbmp = disabledImage;
			}
			else if(staticImageResCacheCheckedDisabled != null)
			{
				currentimage =  staticImageResCacheCheckedDisabled;
				currentbmp = disabledImage;
			}
			// else fall trough
			else
			{
				GetChecked(ref currentimage, ref currentbmp);
			}
		}
		
		/// <summary>
		/// Without any checked image, a checked button draws as unchecked.
		/// </summary>
		private void GetChecked(ref DrawableImage currentimage, ref Bitmap currentbmp)
		{
			if(pressedIcon != null)
			{
				currentimage =  pressedIcon;
				currentbmp = pressedImage;
			}
			else if(staticImageResCacheChecked != null)
			{
				currentimage =  staticImageResCacheChecked;
				currentbmp = pressedImage;
			}
			else
			{
				GetUnChecked(ref currentimage, ref currentbmp);
			}
		}
		
		/// <summary>
		/// The final fallback. With no instance icon and no static default, currentimage becomes
		/// null and the caller must handle it.
		/// </summary>
		private void GetUnChecked(ref DrawableImage currentimage, ref Bitmap currentbmp)
		{
			if(baseIcon!= null)
			{
				currentimage =  baseIcon;
				currentbmp = normalImage;
			}
			else
			{
				currentimage =  staticImageResCacheUnchecked;
				currentbmp = normalImage;
			}
		}
				
		/// <summary>
		/// Path-based selection has no static defaults. Only instance file names are considered.
		/// </summary>
		private void GetDisabledUnchecked(ref string currentimage, out Size currentimagerectsize)
		{
			if(disabledPath != null && disabledPath != string.Empty)
			{
				currentimage =  disabledPath;
				currentimagerectsize = disabledSize;
			}
			// else fall trough
			else
			{
				GetUnChecked(ref currentimage, out currentimagerectsize);
			}
		}
		
		private void GetDisabledChecked(ref string currentimage, out Size currentimagerectsize)
		{
			if(disabledPressedPath != null && disabledPressedPath != string.Empty)
			{
				currentimage =  disabledPressedPath;
				// The checked-disabled path pairs with disabledPressedSize, the size that
				// ImageFileCheckedDisabled records.
				currentimagerectsize = disabledPressedSize;
			}
			// else fall trough
			else
			{
				GetChecked(ref currentimage, out currentimagerectsize);
			}
		}
		
		private void GetChecked(ref string currentimage, out Size currentimagerectsize)
		{
			if(pressedPath != null && pressedPath != string.Empty)
			{
				currentimage =  pressedPath;
				currentimagerectsize = pressedSize;
			}
			else
			{
				GetUnChecked(ref currentimage, out currentimagerectsize);
			}
		}
		
		private void GetUnChecked(ref string currentimage, out Size currentimagerectsize)
		{
			// Only null counts as unset here, so an empty normalPath is returned with normalSize.
			if(normalPath != null)
			{
				currentimage =  normalPath;
				currentimagerectsize = normalSize;
			}
			else
			{
				// currentimage keeps the caller's value, which SelectImagePath initializes to
				// empty.
				currentimagerectsize = Size.Empty;
			}
		}
				
		/// <summary>
		/// Fallback order: own icon, then the static default, then the enabled checked chain.
		/// </summary>
		private void GetFocusedChecked(ref DrawableImage currentimage, ref Bitmap currentbmp)
		{
			if(focusedPressedIcon != null)
			{
				currentimage =  focusedPressedIcon;
				currentbmp = pressedImage;
			}
			else if(staticImageResCacheCheckedFocused != null)
			{
				currentimage =  staticImageResCacheCheckedFocused;
				currentbmp = pressedImage;
			}
			else
			{
				GetChecked(ref currentimage, ref currentbmp);
			}
		}
		
		private void GetFocusedChecked(ref string currentimage, out Size currentimagerectsize)
		{
			if(focusedPressedPath != null && focusedPressedPath != string.Empty)
			{
				currentimage =  focusedPressedPath;
				currentimagerectsize = focusedPressedSize;
			}
			else
			{
				GetChecked(ref currentimage, out currentimagerectsize);
			}
		}
		
		/// <summary>
		/// Fallback order: own icon, then the static default, then the unchecked image.
		/// </summary>
		private void GetFocusedUnChecked(ref DrawableImage currentimage, ref Bitmap currentbmp)
		{
			if(focusedIcon != null)
			{
				currentimage =  focusedIcon;
				currentbmp = normalImage;
			}
			else if(staticImageResCacheUncheckedFocused != null)
			{
				currentimage =  staticImageResCacheUncheckedFocused;
				currentbmp = normalImage;
			}
			else
			{
				GetUnChecked(ref currentimage, ref currentbmp);
			}
		}
		
		private void GetFocusedUnChecked(ref string currentimage, out Size currentimagerectsize)
		{
			if(focusedPath != null && focusedPath != string.Empty)
			{
				currentimage =  focusedPath;
				currentimagerectsize = focusedSize;
			}
			else
			{
				GetUnChecked(ref currentimage, out currentimagerectsize);
			}
		}
		
		

		/// <summary>
		/// Loads an embedded resource image into a static image cache.
		/// </summary>
		/// <returns>True for success</returns>
		private static bool SetStaticResx(ref DrawableImage aStaticSurface, ref string aStaticResx, string aNewStaticResx)
		{
    		// Returns false as reported by the helper. The Resx setters that call this ignore the
    		// result.
    		return TImageButton.SetStaticImageFromAssembly(StaticAssemblyForResources, ref aStaticSurface, ref aStaticResx, aNewStaticResx);
		}
    }
}
#pragma warning restore 1591
