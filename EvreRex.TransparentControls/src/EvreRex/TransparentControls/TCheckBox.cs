using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EvreRex.Common;
using EvreRex.Common.Environment;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Predstavlja checkbox kontrolu
	/// </summary>
	public class TCheckBox : TButtonBase
	{
		/// <summary>
		/// Postavlja ili dohvaca assembly iz kojeg se citaju prosljedjeni resursi,
        /// a koji su postavljeni kao hard resource na stranici.
        /// Potrebno postaviti u konstruktoru ove ili parent kontrole.
		/// </summary>
		public static System.Reflection.Assembly StaticAssemblyForResources;

		/// <summary>
		/// Shared by every TCheckBox. Each image state keeps its file name, its resource name and
		/// the loaded image. The instance image for a state wins over these, and these win over the
		/// fallback chain in the Select*Image methods.
		/// </summary>
		static string staticImageFileChecked;
		static string staticImageResxChecked;
		static DrawableImage staticCheckedImage;
		static string staticImageFileUnchecked;
		static string staticImageResxUnchecked;
		static DrawableImage staticUncheckedImage;
		static string staticImageFileCheckedFocused;
		static string staticImageResxCheckedFocused;
		static DrawableImage staticCheckedFocusedImage;
		static string staticImageFileUncheckedFocused;
		static string staticImageResxUncheckedFocused;
		static DrawableImage staticUncheckedFocusedImage;
		static string staticImageFileCheckedDisabled;
		static string staticImageResxCheckedDisabled;
		static DrawableImage staticCheckedDisabledImage;
		static string staticImageFileUncheckedDisabled;
		static string staticImageResxUncheckedDisabled;
		static DrawableImage staticUncheckedDisabledImage;

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema fajlu koji predstavlja sliku
		/// checkiranog checboxa.
		/// </summary>
		public static string StaticImageFileChecked
		{
			get
			{
				return staticImageFileChecked;
			}
			set
			{
				// The loaded image is shared by all instances. It takes effect wherever that state
				// has no instance image of its own.
				TImageButton.SetStaticImageFile(ref staticCheckedImage, ref staticImageFileChecked, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema resursu koji predstavlja sliku
		/// checkiranog checboxa.
		/// </summary>
		public static string StaticImageResxChecked
		{
			get
			{
				return staticImageResxChecked;
			}
			set
			{
				// The resource is read from StaticAssemblyForResources, so that field must be
				// assigned before this setter runs.
				SetStaticImageResx(ref staticCheckedImage, ref staticImageResxChecked, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema fajlu koji predstavlja sliku
		/// nechekiranog checboxa.
		/// </summary>
		public static string StaticImageFileUnchecked
		{
			get
			{
				return staticImageFileUnchecked;
			}
			set
			{
				TImageButton.SetStaticImageFile(ref staticUncheckedImage, ref staticImageFileUnchecked, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema resursu koji predstavlja sliku
		/// nechekiranog checboxa.
		/// </summary>
		public static string StaticImageResxUnchecked
		{
			get
			{
				return staticImageResxUnchecked;
			}
			set
			{
				SetStaticImageResx(ref staticUncheckedImage, ref staticImageResxUnchecked, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema fajlu koji predstavlja sliku
		/// checkiranog checboxa koji je fokusiran.
		/// </summary>
		public static string StaticImageFileCheckedFocused
		{
			get
			{
				return staticImageFileCheckedFocused;
			}
			set
			{
				TImageButton.SetStaticImageFile(ref staticCheckedFocusedImage, ref staticImageFileCheckedFocused, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema resursu koji predstavlja sliku
		/// checkiranog checboxa koji je fokusiran.
		/// </summary>
		public static string StaticImageResxCheckedFocused
		{
			get
			{
				return staticImageResxCheckedFocused;
			}
			set
			{
				SetStaticImageResx(ref staticCheckedFocusedImage, ref staticImageResxCheckedFocused, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema fajlu koji predstavlja sliku
		/// nechekiranog checboxa koji je fokusiran.
		/// </summary>
		public static string StaticImageFileUncheckedFocused
		{
			get
			{
				return staticImageFileUncheckedFocused;
			}
			set
			{
				TImageButton.SetStaticImageFile(ref staticUncheckedFocusedImage, ref staticImageFileUncheckedFocused, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema resursu koji predstavlja sliku
		/// nechekiranog checboxa koji je fokusiran.
		/// </summary>
		public static string StaticImageResxUncheckedFocused
		{
			get
			{
				return staticImageResxUncheckedFocused;
			}
			set
			{
				SetStaticImageResx(ref staticUncheckedFocusedImage, ref staticImageResxUncheckedFocused, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema fajlu koji predstavlja sliku
		/// checkiranog disabled checkboxa.
		/// </summary>
		public static string StaticImageFileCheckedDisabled
		{
			get
			{
				return staticImageFileCheckedDisabled;
			}
			set
			{
				TImageButton.SetStaticImageFile(ref staticCheckedDisabledImage, ref staticImageFileCheckedDisabled, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema resursu koji predstavlja sliku
		/// checkiranog disabled checkboxa.
		/// </summary>
		public static string StaticImageResxCheckedDisabled
		{
			get
			{
				return staticImageResxCheckedDisabled;
			}
			set
			{
				SetStaticImageResx(ref staticCheckedDisabledImage, ref staticImageResxCheckedDisabled, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema fajlu koji predstavlja sliku
		/// nechekiranog disabled checkboxa.
		/// </summary>
		public static string StaticImageFileUncheckedDisabled
		{
			get
			{
				return staticImageFileUncheckedDisabled;
			}
			set
			{
				TImageButton.SetStaticImageFile(ref staticUncheckedDisabledImage, ref staticImageFileUncheckedDisabled, value);
			}
		}

		/// <summary>
		/// Dohvaca ili postavlja static putanju prema resursu koji predstavlja sliku
		/// nechekiranog disabled checkboxa.
		/// </summary>
		public static string StaticImageResxUncheckedDisabled
		{
			get
			{
				return staticImageResxUncheckedDisabled;
			}
			set
			{
				SetStaticImageResx(ref staticUncheckedDisabledImage, ref staticImageResxUncheckedDisabled, value);
			}
		}

		/// <summary>
		/// Konstruktor TransparentCheckBox klase.
		/// </summary>
		public TCheckBox()
		{
			// Starts with empty text so that only the state image is drawn.
			base.Text = "";
		}

		/// <summary>
		/// Iskace se prilikom promjene. Evenet je razdvojen od event Click koji je
		/// takodjer iskacajuci prilikom promjene checkboxa.
		/// </summary>
		public event EventHandler CheckStateChanged;

		/// <summary>
		/// Raised from Checked and from both toggle paths. Only Checked skips it when the value is
		/// unchanged.
		/// </summary>
		void RaiseCheckStateChanged()
		{
			// See if there are any subscribed listeners...
			if( null != CheckStateChanged )
			{
				//Call out subscribers
				CheckStateChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// When true, tapping toggles the state without moving focus to this control. The value is
		/// stored in preventFocus.
		/// </summary>
		public bool PreventFocus
		{
			get
			{
				return preventFocus;
			}
			set
			{
				preventFocus = value;
			}
		}

		/// <summary>
		/// Postavlja ili dohvata WrapperMode
		/// </summary>
		public EvreRex.TransparentControls.WrapperMode WrapperMode
		{
			get
			{
				return wrapMode;
			}
			set
			{
				// Clears the cache only on a real change, because every clear forces the image to
				// be composed again.
				if( wrapMode != value )
				{
					wrapMode = value;
					InvalidateImageCache();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Odredjuje da li se serializuje WrapperMode property
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeWrapperMode()
		{
			// Automatic is the default, so only other modes are written by the designer.
			if( wrapMode == EvreRex.TransparentControls.WrapperMode.Automatic )
			{
				return false;
			}
			return true;
		}
		/// <summary>
		///  Postavlja sound file koji se izvrsava u cje 3.1+
		/// </summary>
		public string SoundResx
		{
			get
			{
				return soundResourceName;
			}
			set
			{
				soundResourceName = value;
				// The resource stream is opened at run time. In the designer only the name is kept.
				if( IsDesignMode == false )
				{
					// The previous stream is disposed before a new one is opened, so at most one
					// stream is held per control.
					if( soundStream != null )
					{
						soundStream.Dispose();
						soundStream = null;
					}

					if( false == string.Empty.Equals( soundResourceName ) )
					{
						// The resource is resolved against the assembly that calls this setter,
						// not the assembly of this class.
						System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
						string resourceLocation = DrawableImage.GetResourceName( assembly, soundResourceName );
						soundStream = System.Reflection.Assembly.GetCallingAssembly( ).GetManifestResourceStream( resourceLocation );
					}
				}
			}
		}
		/// <summary>
		///  Postavlja zvuk koji se izvrsava u cje 3.1+
		/// </summary>
		public void LoadSoundFromByteArray( byte[] anArray)
		{
			// Clearing SoundResx first disposes any open resource stream. After this call the byte
			// array is the only sound source.
			SoundResx = string.Empty;
			soundData = anArray;
		}

		/// <summary>
		/// Odredjuje da li se serializuje sound property
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeSoundResx()
		{
			if( null == soundResourceName ||
				soundResourceName.Length == 0 )
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Predstavlja da li je checkbox checked ili ne
		/// </summary>
		public bool Checked
		{
			get
			{
				return isArmed;
			}
			set
			{
				// Setting the same value does nothing: no repaint and no CheckStateChanged.
				if( isArmed != value )
				{
					isArmed = value;
					// The highlight follows the checked state, so the base drawing code sees a
					// checked box as highlighted.
					isHighlighted = isArmed;
					InvalidateImageCache();
					Invalidate();
					// The event is raised after the repaint is requested, so handlers already see
					// the new Checked value.
					RaiseCheckStateChanged();
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje checked property
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeChecked()
		{
			// Only true is written by the designer, because false is the default.
			if( isArmed == true )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Postavlja ili dohvaca alignment po kojem ce se imati prilikom setitranja
		/// slike u odnosu na container. 
		/// </summary>
		public Alignment ImageAlignment
		{
			get
			{return GetAlignment();}
			set
			{SetAlignment( value );}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageAlignment property
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageAlignment()
		{
			// TopLeft is the default, which ResetImageAlignment also restores.
			if( ImageAlignment == Alignment.TopLeft )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Resetuje ImageAlignment na standardnu poziciju
		/// </summary>
		public void ResetImageAlignment()
		{
			ImageAlignment = Alignment.TopLeft;
		}

		/// <summary>
		/// Vibrate period sa Pocket_PC pomocnim DLLom.
		/// </summary>
		public int VibratePeriod
		{
			get
			{
				return vibratePeriod;
			}
			set
			{
				// The value is stored without a range check. Zero is the default and is not
				// serialized.
				vibratePeriod = value;
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje vibrate property
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeVibratePeriod()
		{
			if( 0 == vibratePeriod )
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// Dohvata ili postavlja image za unchecked stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageFileUnchecked
		{
			get
			{
				return normalPath;
			}
			set
			{
				// A file path and a resource name for the same state exclude each other. Setting
				// the file clears the resource name in normalResourceName.
				normalResourceName = string.Empty;
				normalPath = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za unchecked state, izbrisi ga.
					if( GetBaseIcon() != null )
					{
						GetBaseIcon().Dispose();
						SetBaseIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != normalPath && this.IsDesignMode == false )
				{
					//Ovo nam treba kako bi se uletili u file sistem, tacno i odredjeno


					#region Determine file location

					string exeLocation = GetAppPath();
					// Relative to the directory of the executing assembly. For example,
					// "img\off.png" becomes "<dir>\img\off.png". The value should not start with a
					// backslash.
					string fileLocation = exeLocation + @"\" + value;

					#endregion

					// A missing file is reported and nothing changes except the stored path.
					if( false == System.IO.File.Exists( fileLocation ) )
					{
						String message = "Image file doesn't exist at: " + fileLocation + ".";
						ErrorReporter.Report(new System.ArgumentException( message ));
						return;
					}

					// Without the PNG library the image is decoded here. With it, only the size is
					// stored, and drawing later goes through SelectImagePath.
					if(false == WinCESettings.UsePngLibrary)
					{
						try
						{
							// The extension check ignores case, so "OFF.PNG" is accepted. Any
							// other extension is reported.
							if(System.IO.Path.GetExtension(fileLocation).ToLower() != ".png")
							{
								String message = "Image file doesn't exist at: " + fileLocation + " or it " +
									"isn't Portable Network Graphic file.";
								ErrorReporter.Report(new System.ArgumentException( message ));
							}
							else
							{
								// Replaces the instance unchecked image, which then takes priority
								// over staticUncheckedImage.
								SetBaseIcon(DrawableImage.FromFile( fileLocation ) );
							}
						}
						catch(Exception e)
						{
							String message = "Image file doesn't exist at: " + fileLocation + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
					}
					else
					{
						// The size returned here is what SelectUncheckedPath hands out together
						// with normalPath.
						normalSize = GetImageSize( fileLocation );
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageUncheckedFile property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageFileUnchecked()
		{
			// Null and empty both mean "not set" and are not serialized.
			if( null == normalPath ||
				string.Empty.Equals( normalPath ) )
			{
				return false;
			}
			return true;
		}
        /// <summary>
        /// Podesava image za unchecked state checkbox-a
        /// </summary>
		public void LoadImageResxUncheckedFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName )
		{
			// Loads and repaints right away. Use the three-argument overload to load several
			// layers before a single repaint.
			this.LoadImageResxUncheckedFromAssembly( anAssembly, aResourceName, true);
		}


		/// <summary>
		/// Dohvata ili postavlja image za unchecked stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageFileUncheckedFocused
		{
			get
			{
				return focusedPath;
			}
			set
			{
				// Setting this file clears the resource name for the same state, which is stored
				// in focusedResourceName.
				focusedResourceName = string.Empty;
				focusedPath = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za unchecked state, izbrisi ga.
					if( GetFocusedIcon() != null )
					{
						GetFocusedIcon().Dispose();
						SetFocusedIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != focusedPath && this.IsDesignMode == false )
				{
					//Ovo nam treba kako bi se uletili u file sistem, tacno i odredjeno


					#region Determine file location

					string exeLocation = GetAppPath();
					// Resolved against the directory of the executing assembly, the same way as
					// ImageFileUnchecked.
					string fileLocation = exeLocation + @"\" + value;

					#endregion

					if( false == System.IO.File.Exists( fileLocation ) )
					{
						String message = "Image file doesn't exist at: " + fileLocation + ".";
						ErrorReporter.Report(new System.ArgumentException( message ));
						return;
					}

					// With the PNG library only focusedSize is recorded.
					// SelectUncheckedFocusedPath pairs it with focusedPath.
					if(false == WinCESettings.UsePngLibrary)
					{
						try
						{
							if(System.IO.Path.GetExtension(fileLocation).ToLower() != ".png")
							{
								String message = "Image file doesn't exist at: " + fileLocation + " or it " +
									"isn't Portable Network Graphic file.";
								ErrorReporter.Report(new System.ArgumentException( message ));
							}
							else
							{
								SetFocusedIcon(DrawableImage.FromFile( fileLocation ) );
							}
						}
						catch(Exception e)
						{
							String message = "Image file doesn't exist at: " + fileLocation + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
					}
					else
					{
						focusedSize = GetImageSize( fileLocation );
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageUncheckedFocusedFile property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageFileUncheckedFocused()
		{
			if( null == focusedPath ||
				string.Empty.Equals( focusedPath ) )
			{
				return false;
			}
			return true;
		}




		/// <summary>
		/// Dohvata ili postavlja image za checked stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageFileChecked
		{
			get
			{
				return pressedPath;
			}
			set
			{
				// Setting this file clears the checked resource name, which is stored in
				// pressedResourceName.
				pressedResourceName = string.Empty;
				pressedPath = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za checked state, izbrisi ga.
					if( GetPressedIcon() != null )
					{
						GetPressedIcon().Dispose();
						SetPressedIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkiptu se izriba za prethodne resurse.
				if( null != pressedPath && this.IsDesignMode == false )
				{
					//Ovo nam treba kako bi se uletili u file sistem, tacno i odredjeno


					#region Determine file location

					string exeLocation = GetAppPath();
					string fileLocation = exeLocation + @"\" + value;

					#endregion

					if( false == System.IO.File.Exists( fileLocation ) )
					{
						String message = "Image file doesn't exist at: " + fileLocation + ".";
						ErrorReporter.Report(new System.ArgumentException( message ));
						return;
					}

					if(false == WinCESettings.UsePngLibrary)
					{
						try
						{
							if(System.IO.Path.GetExtension(fileLocation).ToLower() != ".png")
							{
								String message = "Image file doesn't exist at: " + fileLocation + " or it " +
									"isn't Portable Network Graphic file.";
								ErrorReporter.Report(new System.ArgumentException( message ));
							}
							else
							{
								SetPressedIcon(DrawableImage.FromFile( fileLocation ) );
							}
						}
						catch(Exception e)
						{
							String message = "Image file doesn't exist at: " + fileLocation + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
					}
					else
					{
						// The size is paired with pressedPath in SelectCheckedPath.
						pressedSize = GetImageSize( fileLocation );
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageCheckedFile property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageFileChecked()
		{
			if( null == pressedPath ||
				string.Empty.Equals( pressedPath ) )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Dohvata ili postavlja image za checked stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageFileCheckedFocused
		{
			get
			{
				return focusedPressedPath;
			}
			set
			{
				// Setting this file clears the checked focused resource name, which is stored in
				// focusedPressedResourceName.
				focusedPressedResourceName = string.Empty;
				focusedPressedPath = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za checked state, izbrisi ga.
					if( GetFocusedPressedIcon() != null )
					{
						GetFocusedPressedIcon().Dispose();
						SetFocusedPressedIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != focusedPressedPath && this.IsDesignMode == false )
				{
					//Ovo nam treba kako bi se uletili u file sistem, tacno i odredjeno


					#region Determine file location

					string exeLocation = GetAppPath();

					string fileLocation = exeLocation + @"\" + value;

					#endregion

					if( false == System.IO.File.Exists( fileLocation ) )
					{
						String message = "Image file doesn't exist at: " + fileLocation + ".";
						ErrorReporter.Report(new System.ArgumentException( message ));
						return;
					}

					if(false == WinCESettings.UsePngLibrary)
					{
						try
						{
							if(System.IO.Path.GetExtension(fileLocation).ToLower() != ".png")
							{
								String message = "Image file doesn't exist at: " + fileLocation + " or it " +
									"isn't Portable Network Graphic file.";
								ErrorReporter.Report(new System.ArgumentException( message ));
							}
							else
							{
								SetFocusedPressedIcon(DrawableImage.FromFile( fileLocation ) );
							}
						}
						catch(Exception e)
						{
							String message = "Image file doesn't exist at: " + fileLocation + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
					}
					else
					{
						// The size is paired with focusedPressedPath in SelectCheckedFocusedPath.
						focusedPressedSize = GetImageSize( fileLocation );
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageCheckedFocusedFile property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageFileCheckedFocused()
		{
			if( null == focusedPressedPath ||
				string.Empty.Equals( focusedPressedPath ) )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Dohvata ili postavlja image za checkdet disabled stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageFileCheckedDisabled
		{
			get
			{
				return disabledPressedPath;
			}
			set
			{
				// Setting this file clears the checked disabled resource name, which is stored in
				// disabledPressedResourceName.
				disabledPressedResourceName = string.Empty;
				// The checked disabled file path lives in disabledPressedPath. Its image goes
				// into the alt icon slot.
				disabledPressedPath = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za unchecked state, izbrisi ga.
					if( GetAltIcon() != null )
					{
						GetAltIcon().Dispose();
						SetAltIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != disabledPressedPath && this.IsDesignMode == false )
				{
					//Ovo nam treba kako bi se uletili u file sistem, tacno i odredjeno


					#region Determine file location

					string exeLocation = GetAppPath();

					string fileLocation = exeLocation + @"\" + value;

					#endregion

					if( false == System.IO.File.Exists( fileLocation ) )
					{
						String message = "Image file doesn't exist at: " + fileLocation + ".";
						ErrorReporter.Report(new System.ArgumentException( message ));
						return;
					}

					if(false == WinCESettings.UsePngLibrary)
					{
						try
						{
							if(System.IO.Path.GetExtension(fileLocation).ToLower() != ".png")
							{
								String message = "Image file doesn't exist at: " + fileLocation + " or it " +
									"isn't Portable Network Graphic file.";
								ErrorReporter.Report(new System.ArgumentException( message ));
							}
							else
							{
								SetAltIcon(DrawableImage.FromFile( fileLocation ) );
							}
						}
						catch(Exception e)
						{
							String message = "Image file doesn't exist at: " + this.ImageFileCheckedDisabled + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
					}
					else
					{
						// The size is stored in disabledPressedSize and paired with
						// disabledPressedPath in SelectCheckedDisabledPath.
						disabledPressedSize = GetImageSize( fileLocation );
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageCheckedFocusedFile property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageFileCheckedDisabled()
		{
			if( null == disabledPressedPath  ||
				string.Empty.Equals(disabledPressedPath ) )
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Dohvata ili postavlja image za unchecked disabled stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageFileUncheckedDisabled
		{
			get
			{
				return disabledPath;
			}
			set
			{
				// Setting this file clears the unchecked disabled resource name, which is stored
				// in disabledResourceName.
				disabledResourceName = string.Empty;
				disabledPath = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za unchecked state, izbrisi ga.
					if( GetDisabledIcon() != null )
					{
						GetDisabledIcon().Dispose();
						SetDisabledIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != disabledPath && this.IsDesignMode == false )
				{
					//Ovo nam treba kako bi se uletili u file sistem, tacno i odredjeno

					#region Determine file location

					string exeLocation = GetAppPath();

					string fileLocation = exeLocation + @"\" + value;

					#endregion

					if( false == System.IO.File.Exists( fileLocation ) )
					{
						String message = "Image file doesn't exist at: " + fileLocation + ".";
						ErrorReporter.Report(new System.ArgumentException( message ));
						return;
					}

					if(false == WinCESettings.UsePngLibrary)
					{
						try
						{
							if(System.IO.Path.GetExtension(fileLocation).ToLower() != ".png")
							{
								String message = "Image file doesn't exist at: " + fileLocation + " or it " +
									"isn't Portable Network Graphic file.";
								ErrorReporter.Report(new System.ArgumentException( message ));
							}
							else
							{
								SetDisabledIcon(DrawableImage.FromFile( fileLocation ) );
							}
						}
						catch(Exception e)
						{
							String message = "Image file doesn't exist at: " + disabledPath + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
					}
					else
					{
						// The size is paired with disabledPath in
						// SelectUncheckedDisabledPath.
						disabledSize = GetImageSize( fileLocation );
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageUncheckedDisabledFile property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageFileUncheckedDisabled()
		{
			if( null == disabledPath ||
				string.Empty.Equals( disabledPath ) )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Dohvata ili postavlja image za unchecked stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageResxUnchecked
		{
			get
			{
				return normalResourceName;
			}
			set
			{
				// The resource name and the file path for one state exclude each other. This one
				// clears normalPath.
				normalPath = string.Empty; // Prioritet nad path-om.
				normalResourceName = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za unchecked state, izbrisi ga.
					if( GetBaseIcon() != null )
					{
						GetBaseIcon().Dispose();
						SetBaseIcon( null );
					}
					return;
				}


				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != value && this.IsDesignMode == false )
				{
					try
					{


						// A resource name must also end in .png, checked without regard to case.
						if(System.IO.Path.GetExtension(normalResourceName).ToLower() != ".png")
						{
							String message = "Image file doesn't exist at: " + normalResourceName + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
						else
						{
							// The resource is looked up in the assembly that calls this setter.
							// Setting it from another assembly looks there instead.
							System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
							SetBaseIcon(DrawableImage.FromResource( assembly, normalResourceName ));
						}

					}
					catch(Exception e)
					{
						String message = "Image file doesn't exist at: " + normalResourceName  + " or it " +
							"isn't Portable Network Graphic file.";
						ErrorReporter.Report(new System.ArgumentException( message ));
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageUncheckedResx property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageResxUnchecked()
		{
			if( null == normalResourceName ||
				string.Empty.Equals( normalResourceName ) )
			{
				return false;
			}
			return true;
		}
        /// <summary>
        /// Podesava image za unchecked state checkbox-a
        /// </summary>
		public void LoadImageResxUncheckedFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			// The string names the property and goes with the layer to the shared loader.
			TButtonBase.LoadIconLayer( ref baseIcon, anAssembly, aResourceName, "ImageUncheckedResx" );
			if(aRepaintRequired)
			{
				// Passing true to RefreshControl repaints with the new layer.
				RefreshControl(true);
			}
		}



		/// <summary>
		/// Dohvata ili postavlja image za unchecked stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageResxUncheckedFocused
		{
			get
			{
				return focusedResourceName;
			}
			set
			{
				// Clears the unchecked focused file path so that only the resource source remains.
				focusedPath= string.Empty; // Prioritet nad path-om.
				focusedResourceName = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za unchecked state, izbrisi ga.
					if( GetFocusedIcon() != null )
					{
						GetFocusedIcon().Dispose();
						SetFocusedIcon( null );
					}
					return;
				}


				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != value && this.IsDesignMode == false )
				{
					try
					{


						if(System.IO.Path.GetExtension(focusedResourceName).ToLower() != ".png")
						{
							String message = "Image file doesn't exist at: " + focusedResourceName + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
						else
						{
							System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
							SetFocusedIcon(DrawableImage.FromResource( assembly, focusedResourceName ));
						}

					}
					catch(Exception e)
					{
						String message = "Image file doesn't exist at: " + focusedResourceName + " or it " +
							"isn't Portable Network Graphic file.";
						ErrorReporter.Report(new System.ArgumentException( message ));
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageUncheckedFocusedResx property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageResxUncheckedFocused()
		{
			if( null == focusedResourceName ||
				string.Empty.Equals( focusedResourceName ) )
			{
				return false;
			}
			return true;
		}
        /// <summary>
        /// Podesava image za unchecked focused state checkbox-a
        /// </summary>
		public void LoadImageResxUncheckedFocusedFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName )
		{
			this.LoadImageResxUncheckedFocusedFromAssembly( anAssembly, aResourceName, true);
		}
        /// <summary>
        /// Podesava image za unchecked state checkbox-a
        /// </summary>
		public void LoadImageResxUncheckedFocusedFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			TButtonBase.LoadIconLayer( ref focusedIcon, anAssembly, aResourceName, "ImageUncheckedFocusedResx" );
			if(aRepaintRequired)
			{
				RefreshControl(true);
			}
		}




		/// <summary>
		/// Dohvata ili postavlja image za checked stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageResxChecked
		{
			get
			{
				return pressedResourceName;
			}
			set
			{
				// Clears the checked file path so that only the resource source remains.
				pressedPath = string.Empty; // Prioritet nad path-om.
				pressedResourceName = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za checked state, izbrisi ga.
					if( GetPressedIcon() != null )
					{
						GetPressedIcon().Dispose();
						SetPressedIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkiptu se izriba za prethodne resurse.
				if( null != value  && false == this.IsDesignMode )
				{
					try
					{


						if(System.IO.Path.GetExtension(pressedResourceName).ToLower() != ".png")
						{
							String message = "Image file doesn't exist at: " + pressedResourceName+ " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
						else
						{
							System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
							SetPressedIcon(DrawableImage.FromResource( assembly, pressedResourceName ));
						}
					}
					catch(Exception e)
					{
						String message = "Image file doesn't exist at: " + pressedResourceName + " or it " +
							"isn't Portable Network Graphic file.";
						ErrorReporter.Report(new System.ArgumentException( message ));
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageCheckedResx property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageResxChecked()
		{
			if( null == pressedResourceName ||
				string.Empty.Equals( pressedResourceName ) )
			{
				return false;
			}
			return true;
		}
        /// <summary>
        /// Podesava image za checked state checkbox-a
        /// </summary>
		public void LoadImageResxCheckedFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName )
		{
			this.LoadImageResxCheckedFromAssembly( anAssembly, aResourceName, true);
		}
        /// <summary>
        /// Podesava image za checked state checkbox-a
        /// </summary>
		public void LoadImageResxCheckedFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			TButtonBase.LoadIconLayer( ref pressedIcon, anAssembly, aResourceName, "ImageCheckedResx" );

			if(aRepaintRequired)
			{
				RefreshControl(true);
			}
		}

		/// <summary>
		/// Dohvata ili postavlja image za checked stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageResxCheckedFocused
		{
			get
			{
				return focusedPressedResourceName;
			}
			set
			{
				// Clears the checked focused file path so that only the resource source remains.
				focusedPressedPath = string.Empty; // Prioritet nad path-om.
				focusedPressedResourceName = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za checked state, izbrisi ga.
					if( GetFocusedPressedIcon() != null )
					{
						GetFocusedPressedIcon().Dispose();
						SetFocusedPressedIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkiptu se izriba za prethodne resurse.
				if( null != value  && false == this.IsDesignMode )
				{
					try
					{
						if(System.IO.Path.GetExtension(focusedPressedResourceName).ToLower() != ".png")
						{
							String message = "Image file doesn't exist at: " + focusedPressedResourceName + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
						else
						{
							System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
							SetFocusedPressedIcon(DrawableImage.FromResource( assembly, focusedPressedResourceName ) );
						}

					}
					catch(Exception e)
					{
						String message = "Image file doesn't exist at: " + focusedPressedResourceName+ " or it " +
							"isn't Portable Network Graphic file.";
						ErrorReporter.Report(new System.ArgumentException( message ));
					}
				}
			}
		}

		/// <summary>
		/// Odredjuje da li se serializuje ImageCheckedFocusedResx property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageResxCheckedFocused()
		{
			if( null == focusedPressedResourceName ||
				string.Empty.Equals( focusedPressedResourceName ) )
			{
				return false;
			}
			return true;
		}
        /// <summary>
        /// Podesava image za checked focused state checkbox-a
        /// </summary>
		public void LoadImageResxCheckedFocusedFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName )
		{
			this.LoadImageResxCheckedFocusedFromAssembly( anAssembly, aResourceName, true);
		}
        /// <summary>
        /// Podesava image za checked state checkbox-a
        /// </summary>
		public void LoadImageResxCheckedFocusedFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			TButtonBase.LoadIconLayer( ref focusedPressedIcon, anAssembly, aResourceName, "ImageCheckedFocusedResx" );
			if(aRepaintRequired)
			{
				RefreshControl(true);
			}
		}

		/// <summary>
		/// Dohvata ili postavlja image za checkdet disabled stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageResxCheckedDisabled
		{
			get
			{
				return disabledPressedResourceName;
			}
			set
			{
				// Clears the checked disabled file path so that only the resource source remains.
				disabledPressedPath = string.Empty; // Prioritet nad path-om.
				disabledPressedResourceName = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za unchecked state, izbrisi ga.
					if( GetAltIcon() != null )
					{
						GetAltIcon().Dispose();
						SetAltIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != value && this.IsDesignMode == false )
				{
					try
					{


						if(System.IO.Path.GetExtension(disabledPressedResourceName).ToLower() != ".png")
						{
							String message = "Image file doesn't exist at: " + disabledPressedResourceName + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
						else
						{
							System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
							SetAltIcon(DrawableImage.FromResource( assembly, disabledPressedResourceName ));
						}

					}
					catch(Exception e)
					{
						String message = "Image file doesn't exist at: " + disabledPressedResourceName + " or it " +
							"isn't Portable Network Graphic file.";
						ErrorReporter.Report(new System.ArgumentException( message ));
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageCheckedFocusedResx property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageResxCheckedDisabled()
		{
			if( null == disabledPressedResourceName ||
				string.Empty.Equals( disabledPressedResourceName ) )
			{
				return false;
			}
			return true;
		}
        /// <summary>
        /// Podesava image za checked disabled state checkbox-a
        /// </summary>
		public void LoadImageResxCheckedDisabledFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName )
		{
			this.LoadImageResxCheckedDisabledFromAssembly( anAssembly, aResourceName, true);
		}
        /// <summary>
        /// Podesava image za checked state checkbox-a
        /// </summary>
		public void LoadImageResxCheckedDisabledFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			TButtonBase.LoadIconLayer( ref altIcon, anAssembly, aResourceName, "ImageCheckedDisabledResx" );
			if(aRepaintRequired)
			{
				RefreshControl(true);
			}
		}

		/// <summary>
		/// Dohvata ili postavlja image za unchecked disabled stanje transparent checboxa
		/// Sve dok je ovaj property razlicit od null vrijednosti
		/// ovaj image ima prednost nad Image propertijem.
		/// </summary>
		public string ImageResxUncheckedDisabled
		{
			get
			{
				return disabledResourceName;
			}
			set
			{
				// Clears the unchecked disabled file path so that only the resource source
				// remains.
				disabledPath = string.Empty; // Prioritet nad path-om.
				disabledResourceName = value;

				//Ukoliko zelimo da brisemo dosadasnji image.
				if( null == value || value.Length == 0 )
				{
					//Ukoliko je prethodno postojao image za unchecked state, izbrisi ga.
					if( GetDisabledIcon() != null )
					{
						GetDisabledIcon().Dispose();
						SetDisabledIcon( null );
					}
					return;
				}

				//Ova provjera je neophodna jer prethodno srkipta se izriba za prethodne resurse.
				if( null != value && this.IsDesignMode == false )
				{
					try
					{
						if(System.IO.Path.GetExtension(disabledResourceName).ToLower() != ".png")
						{
							String message = "Image file doesn't exist at: " + disabledResourceName + " or it " +
								"isn't Portable Network Graphic file.";
							ErrorReporter.Report(new System.ArgumentException( message ));
						}
						else
						{
							System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
							SetDisabledIcon(DrawableImage.FromResource( assembly, disabledResourceName ) );
						}
					}
					catch(Exception e)
					{
						String message = "Image file doesn't exist at: " + disabledResourceName + " or it " +
							"isn't Portable Network Graphic file.";
						ErrorReporter.Report(new System.ArgumentException( message ));
					}
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje ImageUncheckedDisabledResx property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageResxUncheckedDisabled()
		{
			if( null == disabledResourceName ||
				string.Empty.Equals( disabledResourceName ) )
			{
				return false;
			}
			return true;
		}
        /// <summary>
        /// Podesava image za unchecked disabled state checkbox-a
        /// </summary>
		public void LoadImageResxUncheckedDisabledFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName )
		{
			this.LoadImageResxUncheckedDisabledFromAssembly( anAssembly, aResourceName, true);
		}
        /// <summary>
        /// Podesava image za checked state checkbox-a
        /// </summary>
		public void LoadImageResxUncheckedDisabledFromAssembly( System.Reflection.Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{
			TButtonBase.LoadIconLayer( ref disabledIcon, anAssembly, aResourceName, "ImageUncheckedDisabledResx" );

			if(aRepaintRequired)
			{
				RefreshControl(true);
			}
		}

		/// <summary>
		/// Podesava image za unchecked state checkbox-a iz data array
		/// </summary>
		public void LoadImageCheckedFromArray( byte[] aData )
		{
			// A null array is ignored silently, and the current image stays in place.
			if(aData == null)
			{
				return;
			}

			// Skipped in the designer, so byte-array images appear only at run time.
			if( false == IsDesignMode )
			{
				try
				{
					// Checked images loaded from bytes go into the pressed icon slot, the same
					// slot ImageFileChecked uses.
					SetPressedIcon(DrawableImage.FromBytes( aData ));
				}
				catch(System.Exception anException)
				{
					// The control Name is put into the message to identify which checkbox failed.
					string msg = "Loading image resource failed for the "+ Name + ". " + anException.Message;
					ErrorReporter.Report(new System.ArgumentException(msg));
				}
			}
		}
        /// <summary>
        /// Podesava image za unchecked state checkbox-a iz data array
        /// </summary>
		public void LoadImageCheckedFocusedFromArray( byte[] aData )
		{
			if(aData == null)
			{
				return;
			}

			if( false == IsDesignMode )
			{
				try
				{
					SetFocusedPressedIcon(DrawableImage.FromBytes( aData ));
				}
				catch(System.Exception anException)
				{
					string msg = "Loading image resource failed for the "+ Name + ". " + anException.Message;
					ErrorReporter.Report(new System.ArgumentException(msg));
				}
			}

		}
        /// <summary>
        /// Podesava image za unchecked state checkbox-a iz data array
        /// </summary>
		public void LoadImageUncheckedFromArray( byte[] aData )
		{
			if(aData == null)
			{
				return;
			}

			if( false == IsDesignMode )
			{
				try
				{
					SetBaseIcon(DrawableImage.FromBytes( aData ));
				}
				catch(System.Exception anException)
				{
					string msg = "Loading image resource failed for the "+ Name + ". " + anException.Message;
					ErrorReporter.Report(new System.ArgumentException(msg));
				}
			}

		}
        /// <summary>
        /// Podesava image za unchecked state checkbox-a iz data array
        /// </summary>
		public void LoadImageUncheckedFocusedFromArray( byte[] aData )
		{
			if(aData == null)
			{
				return;
			}

			if( false == IsDesignMode )
			{
				try
				{
					SetFocusedIcon(DrawableImage.FromBytes( aData ));
				}
				catch(System.Exception anException)
				{
					string msg = "Loading image resource failed for the "+ Name + ". " + anException.Message;
					ErrorReporter.Report(new System.ArgumentException(msg));
				}
			}

		}
        /// <summary>
        /// Podesava image za unchecked state checkbox-a iz data array
        /// </summary>
		public void LoadImageCheckedDisabledFromArray( byte[] aData )
		{
			if(aData == null)
			{
				return;
			}

			if( false == IsDesignMode )
			{
				try
				{
					// Checked disabled images use the alt icon slot, the same slot
					// ImageFileCheckedDisabled uses.
					SetAltIcon(DrawableImage.FromBytes( aData ));
				}
				catch(System.Exception anException)
				{
					string msg = "Loading image resource failed for the "+ Name + ". " + anException.Message;
					ErrorReporter.Report(new System.ArgumentException(msg));
				}
			}

		}
        /// <summary>
        /// Podesava image za unchecked state checkbox-a iz data array
        /// </summary>
		public void LoadImageUncheckedDisabledFromArray( byte[] aData )
		{
			if(aData == null)
			{
				return;
			}

			if( false == IsDesignMode )
			{
				try
				{
					// Unchecked disabled images use the disabled icon slot.
					SetDisabledIcon(DrawableImage.FromBytes( aData ));
				}
				catch(System.Exception anException)
				{
					string msg = "Loading image resource failed for the "+ Name + ". " + anException.Message;
					ErrorReporter.Report(new System.ArgumentException(msg));
				}
			}
		}
		/// <summary>
		/// Postavlja ili dohvata sliku checkboxa u normalnom, unchecked stanju.
		/// </summary>
		public System.Drawing.Bitmap ImageUnchecked
		{
			get
			{
				return GetCachedImage();
			}
			set
			{
				// Null is ignored, so this setter can never clear the image. Use
				// ImageUncheckedDesignerOnly for that.
				if(value != null)
				{
					ImageUncheckedDesignerOnly = value;
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje DefaultImage property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageUnchecked()
		{
			// Never serialized; the designer persists ImageUncheckedDesignerOnly instead.
			return false;
		}

		/// <summary>
		/// Jedine razlike u odnosu na ImageUnchecked property je
		/// da se "isecaju" control borderi, odnosno run-time obraduje kao
		/// ImageUnchecked, dok u designeru ovaj image probitak 
		/// Postavlja ili setittra image u normalnom, unchecked stanju, bez obzira
		/// da li visual controll ima border ili ne.
		/// </summary>
		public System.Drawing.Bitmap ImageUncheckedDesignerOnly
		{
			get
			{
				return GetCachedImage();
			}
			set
			{
				// The previous cached bitmap is disposed before it is replaced. A bitmap passed in
				// here is owned by the control from then on.
				if(GetCachedImage()!= null && GetCachedImage() != value)
				{
					GetCachedImage().Dispose();
					SetCachedImage(null);
				}

				SetCachedImage(value);

				//Jer ovo samo za Designer mogucnost, inace nema potrebe za ovo
				if(false == IsDesignMode)
				{
					return;
				}
				Invalidate();
			}
		}


		/// <summary>
		/// Odredjuje da li se serializuje ImageUncheckedDesignerOnly property
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageUncheckedDesignerOnly()
		{
			//Ovo se odosi samo za Designer. Za run-time imamo ImageUnchecked

			return GetCachedImage() != null;
		}

		/// <summary>
		/// Postavlja ili dohvata sliku checkboxa u checkded stanju.
		/// </summary>
		public System.Drawing.Bitmap ImageChecked
		{
			get
			{
				return pressedFallbackImage;
			}
			set
			{
				if(value != null)
				{
					ImageCheckedDesignerOnly = value;
				}
			}
		}
		/// <summary>
		/// Odredjuje da li se serializuje DefaultImage property 
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageChecked()
		{
			return false;
		}

		/// <summary>
		/// Jedine razlike u odnosu na ImageChecked property je
		/// da se "isecaju" control borderi, odnosno run-time obraduje kao
		/// ImageChecked, dok u designeru ovaj image probitak 
		/// Postavlja ili setittra image u normalnom, unchecked stanju, bez obzira
		/// da li visual controll ima border ili ne.
		/// </summary>
		public System.Drawing.Bitmap ImageCheckedDesignerOnly
		{
			get
			{
				return pressedFallbackImage;
			}
			set
			{
                // The previous fallback bitmap is disposed. The control owns the bitmap assigned
                // here.
                if(pressedFallbackImage != null && pressedFallbackImage != value)
                {
                    (pressedFallbackImage ).Dispose();
                    pressedFallbackImage  = null;
                }
                pressedFallbackImage = value;

				//Jer ovo samo za Designer mogucnost, inace nema potrebe za ovo
				if(false == IsDesignMode)
				{
					return;
				}
				Invalidate();
			}
		}


		/// <summary>
		/// Odredjuje da li se serializuje ImageCheckedDesignerOnly property
		/// za Designer
		/// </summary>
		/// <returns>True/False</returns>
		protected virtual bool ShouldSerializeImageCheckedDesignerOnly()
		{
			//Ovo se odosi samo za Designer. Za run-time imamo ImageUnchecked

			return pressedFallbackImage != null;
		}


		/// <summary>
		/// Performs a click on the TCheckBox with a defined pressed timeout
		/// </summary>
		/// <param name="pressedTimeout">pressed timeout in milliseconds</param>
		public void PerformClick(int pressedTimeout)
		{
			// A disabled control ignores the call. No sound or vibration is played, because those
			// run only in OnMouseUp.
			if(Enabled == true)
			{
				OnMouseDownSimulate();
				
				// Sleeps on the calling thread, which is usually the UI thread, so no repaint
				// happens until the timeout ends.
				System.Threading.Thread.Sleep(pressedTimeout);
			}
		}
 
		/// <summary>
		/// Pri pritisku lijevim dugmetom mijenja stanje checkboxa.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) 
		{
			// Only the left button toggles. Other buttons also skip base.OnMouseDown.
			if(e.Button != MouseButtons.Left)
			{
				return;
			}

			//Switchanje state-a
			isArmed = !isArmed;
			// Every tap flips the state, and the highlight follows the new state.
			isHighlighted = isArmed;

			// Raised before the cache is cleared. Handlers see the new Checked value, but the old
			// image may still be on screen.
			RaiseCheckStateChanged();
			InvalidateImageCache();
			Invalidate();

			//Ukoliko je programer podesio da ne zelimo focus od strane button-a
			if(false == PreventFocus)
			{
				// Taking focus fires OnGotFocus, which clears the cache and repaints again with
				// the focused image.
				this.Focus();
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Simulira Mouse click event
		/// </summary>
		protected void OnMouseDownSimulate() 
		{
			//Switchanje state-a
			isArmed = !isArmed;
			// Same toggle as OnMouseDown without base mouse handling, so no Click comes from the
			// base class.
			isHighlighted = isArmed;

			RaiseCheckStateChanged();
			InvalidateImageCache();
			Invalidate();

			//Ukoliko je programer podesio da ne zelimo focus od strane button-a
			if(false == PreventFocus)
			{
				this.Focus();
			}
		}

		/// <summary>
		/// Na move prosljedjuje samo lijevo dugme
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) 
		{
			// Only left-button moves reach the base class.
			if(e.Button != MouseButtons.Left)
			{
				return;
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// Pri otpustanju lijevog dugmeta vibrira i pusta zvuk
		/// </summary>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) 
		{
			if(e.Button != MouseButtons.Left)
			{
				return;
			}

			// Feedback plays on release, and only for the left button.
			Vibrate();
			PlaySound();

			base.OnMouseUp( e );
		}

		/// <summary>
		/// Pri dobijanja fokusa kao i odlikuje da bi dobilo fokus, pri dobijanju ponovo zove paint
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			// The focused state selects a different image, so the cached composite must be
			// rebuilt.
			InvalidateImageCache();
			Invalidate();
			base.OnGotFocus( e );
		}

		/// <summary>
		/// Pri gubljenju fokusa kao i odlikuje da bi dobilo fokus, pri dobijanju ponovo zove paint
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			// Leaving focus switches back to the normal images, so the cache is rebuilt here too.
			InvalidateImageCache();
			Invalidate();
			base.OnLostFocus( e );
		}


		/// <summary>
		/// Provides the image (256, 24 and 32 bit) and PNG for CheckBox 
		/// </summary>
		internal override void SelectImage(ref DrawableImage image_to_draw ,
			ref Bitmap bitmap_to_draw )
		{
			// Priority is disabled, then focused, then normal. A disabled control never shows a
			// focused image.
			if(false == this.Enabled)
			{
				if(isArmed == true)
				{
					SelectCheckedDisabledImage(ref image_to_draw, ref bitmap_to_draw);
				}
				else
				{
					SelectUncheckedDisabledImage(ref image_to_draw, ref bitmap_to_draw);
				}
				return;
			}
			else if(true == this.Focused)
			{
				if(isArmed == true)
				{
					SelectCheckedFocusedImage(ref image_to_draw, ref bitmap_to_draw);
				}
				else
				{
					SelectUncheckedFocusedImage(ref image_to_draw, ref bitmap_to_draw);
				}
				return ;
			}
			else
			{

				if(isArmed == true)
				{
					SelectCheckedImage(ref image_to_draw, ref bitmap_to_draw);
				}
				else
				{
					SelectUncheckedImage(ref image_to_draw, ref bitmap_to_draw);
				}
				return ;
			}
		}


		/// <summary>
		/// Provides the size of the image for paitning
		/// </summary>
		internal override string SelectImagePath(out System.Drawing.Size size)
		{
			// If no path is set in any step of the chain, the result stays empty.
			string result = string.Empty;

			if(false == this.Enabled)
			{
				if(isArmed == true)
				{
					SelectCheckedDisabledPath(ref result,  out size);
				}
				else
				{
					SelectUncheckedDisabledPath(ref result,  out size);
				}
			}
			else if(true == this.Focused)
			{
				if(isArmed == true)
				{
					SelectCheckedFocusedPath(ref result,  out size);
				}
				else
				{
					SelectUncheckedFocusedPath(ref result,  out size);
				}
			}
			else
			{
				if(isArmed == true)
				{
					SelectCheckedPath(ref result,  out size);
				}
				else
				{
					SelectUncheckedPath(ref result,  out size);
				}
			}

			return result;
		}

		/// <summary>
		/// Order: instance image, then static image, then the unchecked chain. bitmap_to_draw is
		/// disabledImage only while a disabled image is found.
		/// </summary>
		void SelectUncheckedDisabledImage(ref DrawableImage image_to_draw, ref System.Drawing.Bitmap bitmap_to_draw)
		{
			if( null != disabledIcon)
			{
				image_to_draw = disabledIcon;
				bitmap_to_draw = disabledImage;
				return;
			}
			else if(null != staticUncheckedDisabledImage)
			{
				image_to_draw = staticUncheckedDisabledImage;
				bitmap_to_draw = disabledImage;
				return;
			}
			else
			{
				SelectUncheckedImage(ref image_to_draw, ref bitmap_to_draw);
				return;
			}
		}

		/// <summary>
		/// Only a non-empty path is used. Empty or null falls back to the unchecked path.
		/// </summary>
		void SelectUncheckedDisabledPath(ref string image_to_draw, out System.Drawing.Size size)
		{
			if(disabledPath != null && disabledPath != string.Empty)
			{
				image_to_draw = disabledPath;
				size = disabledSize;
				return;
			}
			else
			{
				SelectUncheckedPath(ref image_to_draw, out size);
				return;
			}
		}

		/// <summary>
		/// Falls back to the checked chain, which can fall back further to the unchecked chain.
		/// </summary>
		void SelectCheckedDisabledImage(ref DrawableImage image_to_draw, ref System.Drawing.Bitmap bitmap_to_draw)
		{
			if( null != altIcon)
			{
				image_to_draw = altIcon;
				bitmap_to_draw = disabledImage;
				return;
			}
			else if(null != staticCheckedDisabledImage)
			{
				image_to_draw = staticCheckedDisabledImage;
				bitmap_to_draw = disabledImage;
				return;
			}
			else
			{
				SelectCheckedImage(ref image_to_draw, ref bitmap_to_draw);
				return;
			}
		}

		void SelectCheckedDisabledPath(ref string image_to_draw, out System.Drawing.Size size)
		{
			if(disabledPressedPath != null && disabledPressedPath != string.Empty)
			{
				image_to_draw = disabledPressedPath;
				size = disabledPressedSize;
				return;
			}
			else
			{
				SelectCheckedPath(ref image_to_draw, out size);
				return;
			}
		}

		/// <summary>
		/// Falls back to the checked chain. Focused checked uses the same pressedImage buffer as
		/// checked.
		/// </summary>
		void SelectCheckedFocusedImage(ref DrawableImage image_to_draw, ref System.Drawing.Bitmap bitmap_to_draw)
		{
			if(null != focusedPressedIcon)
			{
				image_to_draw = focusedPressedIcon;
				bitmap_to_draw = pressedImage;
				return;
			}
			else if(null != staticCheckedFocusedImage)
			{
				image_to_draw = staticCheckedFocusedImage;
				bitmap_to_draw = pressedImage;
				return;
			}
			else
			{
				SelectCheckedImage(ref image_to_draw, ref bitmap_to_draw);
				return;
			}
		}

		void SelectCheckedFocusedPath(ref string image_to_draw, out System.Drawing.Size size)
		{
			if(focusedPressedPath != null && focusedPressedPath != string.Empty)
			{
				image_to_draw = focusedPressedPath;
				size = focusedPressedSize;
				return;
			}
			else
			{
				SelectCheckedPath(ref image_to_draw, out size);
				return;
			}
		}

		/// <summary>
		/// When there is no checked image, the unchecked image is drawn, so the state cannot be
		/// seen.
		/// </summary>
		void SelectCheckedImage(ref DrawableImage image_to_draw, ref System.Drawing.Bitmap bitmap_to_draw)
		{
			if(null != pressedIcon)
			{
				image_to_draw = pressedIcon;
				bitmap_to_draw = pressedImage;
				return;
			}
			else if(null != staticCheckedImage)
			{
				image_to_draw = staticCheckedImage;
				bitmap_to_draw = pressedImage;
				return;
			}
			else
			{
				SelectUncheckedImage(ref image_to_draw, ref bitmap_to_draw);
				return;
			}
		}

		void SelectCheckedPath(ref string image_to_draw, out System.Drawing.Size size)
		{
			if(pressedPath != null && pressedPath != string.Empty)
			{
				image_to_draw = pressedPath;
				size = pressedSize;
				return;
			}
			else
			{
				SelectUncheckedPath(ref image_to_draw, out size);
				return;
			}
		}

		/// <summary>
		/// Unchecked focused shares the normalImage buffer with unchecked.
		/// </summary>
		void SelectUncheckedFocusedImage(ref DrawableImage image_to_draw, ref System.Drawing.Bitmap bitmap_to_draw)
		{
			if(null != focusedIcon)
			{
				image_to_draw = focusedIcon;
				bitmap_to_draw = normalImage;
				return;
			}
			else if(null != staticUncheckedFocusedImage)
			{
				image_to_draw = staticUncheckedFocusedImage;
				bitmap_to_draw = normalImage;
				return;
			}
			else
			{
				SelectUncheckedImage(ref image_to_draw, ref bitmap_to_draw);
				return;
			}
		}

		void SelectUncheckedFocusedPath(ref string image_to_draw, out System.Drawing.Size size)
		{
			if(focusedPath != null && focusedPath != string.Empty)
			{
				image_to_draw = focusedPath;
				size = focusedSize;
				return;
			}
			else
			{
				SelectUncheckedPath(ref image_to_draw, out size);
				return;
			}
		}

		/// <summary>
		/// This is the end of every chain. image_to_draw can be null when neither baseIcon nor
		/// staticUncheckedImage is set.
		/// </summary>
		void SelectUncheckedImage(ref DrawableImage image_to_draw, ref System.Drawing.Bitmap bitmap_to_draw)
		{
			if(null != baseIcon)
			{
				image_to_draw = baseIcon;
				bitmap_to_draw = normalImage;
				return;
			}
			else
			{
				image_to_draw = staticUncheckedImage;
				bitmap_to_draw = normalImage;
				return;
			}
		}

		void SelectUncheckedPath(ref string image_to_draw, out System.Drawing.Size size)
		{
			// Only null is tested here. An empty normalPath is returned as the path together with
			// normalSize.
			if(normalPath != null)
			{
				image_to_draw = normalPath;
				size = normalSize;
				return;
			}
			else
			{
				// With no unchecked path, the size is empty and the path keeps the value the
				// caller passed in.
				size = Size.Empty;
				return;
			}
		}

		static bool SetStaticImageResx( ref DrawableImage image, ref String existing_resources, string assigned_resources)
		{
			// All static resource images come from StaticAssemblyForResources, whatever assembly
			// sets them.
			return TImageButton.SetStaticImageFromAssembly(StaticAssemblyForResources, ref image, ref existing_resources, assigned_resources);
		}
	}
}
