/*
 * Draws a rounded, gradient-filled push button with an optional icon and label, and turns
 * left-button presses into Pressed and Click events. The pointer handlers keep two flags, isArmed
 * and isHighlighted, which together with Enabled and focus pick one of four looks: disabled,
 * pressed, focused or normal. On Windows CE each look is rendered once into a bitmap and cached.
 * Any change to size, colors, radius, opacity, icon layout or focus disposes those bitmaps through
 * InvalidateImageCache, so the next paint rebuilds them. ShouldSerialize methods let the Windows
 * Forms designer persist only values that differ from their defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Threading;
using EvreRex.Common;
using EvreRex.Common.Drawing;
using EvreRex.Common.Tools;
using EvreRex.Common.Environment;


namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Кнопка в стиле Vista.
	/// </summary>
	public class TVistaButton : TButtonBase
	{
		/// <summary>
		/// Per-state cached renderings of the button body. DrawContent creates them lazily on
		/// Windows CE, and InvalidateImageCache or the matching color setter disposes them.
		/// </summary>
		private Bitmap _btnNormalStateImage;
		private Bitmap _btnPressedStateImage;
		private Bitmap _btnDisabledStateImage;
		private Bitmap _btnFocusedStateImage;
		/// <summary>
		/// Draws the rounded gradient body; created in the constructor and disposed in _Dispose.
		/// </summary>
		private BackgroundPainter _painter;
		/// <summary>
		/// Set by OnGotFocus and cleared by OnLostFocus; DrawContent also checks Focused, so either
		/// one selects the focused look.
		/// </summary>
		private bool _isFocused;
		/// <summary>
		/// Pixel size of the last icon loaded through ImageFileIcon or ImageResxIcon, exposed as
		/// IconSize.
		/// </summary>
		private Size _imageIconSize;

		/// <summary>
		/// Уставливаетя в true, если после нажатия должено быть вызвано
		/// событие Click, в иных случаях false;
		/// </summary>
		protected bool ShouldClick;

		/// <summary>
		/// Lets _Dispose do its work only once.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Default border color for each state. _CreateDefaultColors copies these into the live
		/// fields, replacing their field initializers, and the ShouldSerialize methods compare the
		/// live colors against them.
		/// </summary>
		private Color _borderColorNormal = Color.FromArgb(28, 81, 157);
		private Color _borderColorFocused = Color.FromArgb(28, 81, 157);
		private Color _borderColorPressed = Color.FromArgb(28, 81, 157);
		private Color _borderColorDisabled = Color.FromArgb(28, 81, 157);

		/// <summary>
		/// Кнопка в стиле Vista.
		/// </summary>
		public TVistaButton()
		{
			// Goes through this class's hiding Size setter, which clears the image cache; no state
			// bitmap exists yet at this point.
			Size = new Size(120, 30);
			TextAlignHorizontal = StringAlignment.Center;
			Text = AssemblyHelper.NameOf(this);

			// The painter must exist before any paint reaches DrawGradientBorder.
			_painter = new BackgroundPainter();
			_CreateDefaultColors();
		}

		#region Initialize

		/// <summary>
		/// Runs after the field initializers, so all four live border colors become the shared
		/// default and each state gets its own four-color gradient. Each gradient is hooked to
		/// gradientColor_PropertyChanged, so editing its colors later rebuilds the cached images.
		/// </summary>
		private void _CreateDefaultColors()
		{
			_borderColor = _borderColorNormal;
			_borderColorWhenFocused = _borderColorFocused;
			_borderColorWhenPressed = _borderColorPressed;
			_borderColorWhenDisabled = _borderColorDisabled;

			_gradientBackground = new InkColor();
			// The focused gradient below reuses these four colors, and the pressed gradient is
			// this list rotated left by one place.
			_gradientBackground.SetColor(Color.FromArgb(177, 216, 233), Color.FromArgb(57, 99, 175), Color.FromArgb(0, 64, 128), Color.FromArgb(57, 99, 175));
			_gradientBackground.PropertyChanged += new PropertyChangedEventHandler(gradientColor_PropertyChanged);

			_gradientBackgroundPressed = new InkColor();
			_gradientBackgroundPressed.SetColor(Color.FromArgb(57, 99, 175), Color.FromArgb(0, 64, 128), Color.FromArgb(57, 99, 175), Color.FromArgb(177, 216, 233));
			_gradientBackgroundPressed.PropertyChanged += new PropertyChangedEventHandler(gradientColor_PropertyChanged);

			_gradientBackgroundDisabled = new InkColor();
			_gradientBackgroundDisabled.SetColor(Color.FromArgb(200, 200, 200), 
				Color.FromArgb(150, 150, 150), 
				Color.FromArgb(100, 100, 100), 
				Color.FromArgb(150, 150, 150));
			_gradientBackgroundDisabled.PropertyChanged += new PropertyChangedEventHandler(gradientColor_PropertyChanged);

			_gradientBackgroundFocused = new InkColor();
			_gradientBackgroundFocused.SetColor(Color.FromArgb(177, 216, 233), Color.FromArgb(57, 99, 175), Color.FromArgb(0, 64, 128), Color.FromArgb(57, 99, 175));
			_gradientBackgroundFocused.PropertyChanged += new PropertyChangedEventHandler(gradientColor_PropertyChanged);
		}

		#endregion

		#region Events

		/// <summary>
		/// Событие, показывающее, что кнопка нажата.
		/// </summary>
		public event EventHandler Pressed;

		/// <summary>
		/// Raised on press, before the repaint; Click comes only later, after a release inside the
		/// button.
		/// </summary>
		private void _OnPressed()
		{
			if (Pressed != null)
				Pressed(this, EventArgs.Empty);
		}

		#endregion

		#region Properties

		#region Work

		/// <summary>
		/// Если true, то кнопка не получает фокус
		/// </summary>
		public Boolean PreventFocus
		{
			get{return preventFocus;}
			set{preventFocus = value;}
		}

		#endregion

		#region Appearance

		/// <summary>
		/// Тип обрамления
		/// </summary>
		public WrapperMode WrapperMode
		{
			get { return wrapMode; }
			set 
			{ 
				// An unchanged value returns early, so no cache rebuild or repaint happens.
				if (wrapMode == value)
					return;

				wrapMode = value;
				InvalidateImageCache();
				Invalidate();
			}
		}

		/// <summary>
		/// Follows the Windows Forms designer convention: the property is written to generated code
		/// only when this returns true, here when the mode is not Automatic.
		/// </summary>
		protected virtual Boolean ShouldSerializeWrapperMode()
		{
			return ((wrapMode != WrapperMode.Automatic));
		}


		/// <summary>
		/// Default true; when false, DrawContent never picks the focused look.
		/// </summary>
		private Boolean _UseFocusIndication = true; 
		/// <summary>
		/// Задает, будет ли использоваться показ фокуса на элементе управления.
		/// </summary>
		public Boolean FocusIndicationEnabled
		{
			get { return _UseFocusIndication; }
			set
			{
				_UseFocusIndication = value;
			}
		}

		protected virtual Boolean ShouldSerializeFocusIndicationEnabled()
		{
			return (!_UseFocusIndication);
		}
		#endregion

		#region Misc (sound, vibration etc.)

		/// <summary>
		/// Время вибрации
		/// </summary>
		public int VibratePeriod
		{
			get { return vibratePeriod; }
			set { vibratePeriod = value; }
		}

		protected virtual Boolean ShouldSerializeVibratePeriod()
		{
			return (vibratePeriod != 0);
		}


		/// <summary>
		/// Имя ресурса, содержащего звук нажатия
		/// </summary>
		public String SoundResx
		{
			get { return soundResourceName; }
			set 
			{
				soundResourceName = value;

				// The sound stream is loaded only at run time. An empty name only releases the
				// previous stream. GetCallingAssembly resolves resources in the assembly that set
				// the property.
				if (!IsDesignMode)
				{
					// Any previous resource stream is disposed before the name is resolved again,
					// so only one stream is held at a time.
					if (soundStream != null)
					{
						soundStream.Dispose();
						soundStream = null;
					}

					if (!String.Empty.Equals(soundResourceName))
					{
						Assembly assembly = Assembly.GetCallingAssembly();
						String fullFilename = DrawableImage.GetResourceName(assembly, soundResourceName);
						soundStream = Assembly.GetCallingAssembly().GetManifestResourceStream(fullFilename);
					}
				}
			}
		}

		/// <summary>
		/// Clearing SoundResx first drops any resource stream; the array reference is then stored
		/// as given, not copied.
		/// </summary>
		public void LoadSoundFromByteArray(Byte[] anArray)
		{
			SoundResx = String.Empty;
			soundData = anArray;
		}

		protected virtual Boolean ShouldSerializeSoundResx()
		{
			return ((soundResourceName != null) && (soundResourceName.Length > 0));
		}		
		#endregion

		#region Scale & Size properties
		/// <summary>
		/// Высота ЭУ.
		/// </summary>
		public new int Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				// These members hide the base members rather than override them, so code that sets
				// Height, Width or Size through a Control reference skips this cache clear;
				// OnResize clears the cache in that case.
				base.Height = value;
				InvalidateImageCache();
				// A hidden control is not repainted now; its cache is already empty and rebuilds
				// on the next paint.
				if (Visible)
					RefreshControl(false);
			}
		}

		/// <summary>
		/// Ширина ЭУ.
		/// </summary>
		public new int Width 
		{
			get
			{
				return base.Width;
			}
			set
			{
				base.Width = value;
				InvalidateImageCache();
				if (Visible)
					RefreshControl(false);
			}
		}

		/// <summary>
		/// Строковое отображение размеров ЭУ.
		/// </summary>
		public new Size Size 
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
				InvalidateImageCache();
				if (Visible)
					RefreshControl(false);
			}
		}
		#endregion

		#region Visual props

		/// <summary>
		/// Byte opacity, default 100. _DrawCtlForCFNET copies the cached bitmap plainly at 250 or
		/// above and uses ImageDrawer.DrawImageTransparent below that; for example, 100 gives a
		/// transparent draw with 100.
		/// </summary>
		private byte _opacity = 100;
		/// <summary>
		/// Прозрачность элемента управления
		/// </summary>
		public byte Opacity
		{
			get { return _opacity; }
			set 
			{
				if (_opacity == value)
					return;

				_opacity = value;
				InvalidateImageCache();
				Invalidate();
			}
		}

		protected virtual Boolean ShouldSerializeOpacity()
		{
			return (_opacity != 100);
		}

		/// <summary>
		/// Restores the default without clearing the cache or repainting.
		/// </summary>
		public void ResetOpacity()
		{
			_opacity = 100;
		}


		/// <summary>
		/// Моделирование нажатия на кнопку
		/// </summary>
		/// <param name="pressedTimeout">Задержка в мс между событиями мышинажата и мышиотжата</param>
		public void PerformClick(Int32 pressedTimeout)
		{
			// A disabled button ignores the call, so neither Pressed nor Click fires.
			if (!Enabled)
				return;
			
			OnMouseDownSimulate();
			// Thread.Sleep blocks the calling thread for pressedTimeout milliseconds between the
			// simulated press and release; on the UI thread, no other messages are processed
			// meanwhile.
			Thread.Sleep(pressedTimeout);
			OnMouseUpSimulate();
		}


		/// <summary>
		/// Corner radius passed to the painter, default 8; any change rebuilds all cached images.
		/// </summary>
		private float _radius = 8;
		/// <summary>
		/// Радиус закругления.
		/// </summary>
		public float Radius
		{
			set
			{
				if (_radius == value)
					return;
				_radius = value;

				InvalidateImageCache();
				Invalidate();
			}
			get
			{
				return _radius;
			}
		}

		protected virtual Boolean ShouldSerializeRadius()
		{
			return (_radius != 8);
		}


		private Color _borderColor = Color.DarkSlateGray;
		/// <summary>
		/// Цвет границ.
		/// </summary>
		public Color BorderColor
		{
			get{return _borderColor;}
			set
			{
				// Only the normal-state image uses this color, so only that image is dropped.
				_borderColor = value;
				
				if (_btnNormalStateImage != null)
				{
					_btnNormalStateImage.Dispose();
					_btnNormalStateImage = null;
				}

				Invalidate();
			}
		}

		protected virtual Boolean ShouldSerializeBorderColor()
		{
			return (!_borderColorNormal.Equals(_borderColor));
		}

		private Color _borderColorWhenFocused = Color.White;
		/// <summary>
		/// Цвет границ кнопки, когда она сфокусирована
		/// </summary>
		public Color BorderColorFocused
		{
			get
			{
				return _borderColorWhenFocused;
			}
			set
			{
				_borderColorWhenFocused = value;

				if (_btnFocusedStateImage != null)
				{
					_btnFocusedStateImage.Dispose();
					_btnFocusedStateImage = null;
				}

				Invalidate();
			}
		}

		protected virtual Boolean ShouldSerializeBorderColorFocused()
		{
			return (!_borderColorWhenFocused.Equals(_borderColorFocused));
		}

		private Color _borderColorWhenPressed = Color.DarkSlateGray;
		/// <summary>
		/// Цвет границ кнопки, когда она нажата.
		/// </summary>
		public Color BorderColorPressed
		{
			get{return _borderColorWhenPressed;}
			set
			{
				_borderColorWhenPressed = value;

				if (_btnPressedStateImage != null)
				{
					_btnPressedStateImage.Dispose();
					_btnPressedStateImage = null;
				}
			}
		}

		protected virtual Boolean ShouldSerializeBorderColorPressed()
		{
			return (!_borderColorWhenPressed.Equals(_borderColorPressed));
		}

		public void ResetBorderColorPressed()
		{
			_borderColorWhenPressed = _borderColorPressed;
		}

		private Color _borderColorWhenDisabled = Color.DimGray;
		/// <summary>
		/// Цвет границ кнопки, когда она недоступна
		/// </summary>
		public Color BorderColorDisabled
		{
			get{return _borderColorWhenDisabled;}
			set
			{
				_borderColorWhenDisabled = value;

				if (_btnDisabledStateImage != null)
				{
					_btnDisabledStateImage.Dispose();
					_btnDisabledStateImage = null;
				}
			}
		}

		protected virtual Boolean ShouldSerializeBorderColorDisabled()
		{
			return (!_borderColorWhenDisabled.Equals(_borderColorDisabled));
		}

		/// <summary>
		/// Border stroke width passed to the painter, default 1.
		/// </summary>
		private float _borderWidth = 1;
		/// <summary>
		/// Ширина границы.
		/// </summary>
		public float BorderWidth
		{
			get{return _borderWidth;}
			set
			{
				_borderWidth = value;

				InvalidateImageCache();
				Invalidate();
			}
		}

		protected virtual Boolean ShouldSerializeBorderWidth()
		{
			return (_borderWidth != 1);
		}

		public void ResetBorderWidth()
		{
			_borderWidth = 1;
		}

		private InkColor _gradientBackground;
		/// <summary>
		/// Градиентный цвет заднего фона.
		/// </summary>
		public InkColor GradientBackground
		{
			get {return _gradientBackground;}
			set
			{
				// Moving the subscription from the old InkColor to the new one keeps
				// gradientColor_PropertyChanged attached only to the current gradient. A null
				// value is accepted and leaves no gradient attached.
				if (_gradientBackground != null)
					_gradientBackground.PropertyChanged -= new PropertyChangedEventHandler(gradientColor_PropertyChanged);
				_gradientBackground = value;
				if (_gradientBackground != null)
					_gradientBackground.PropertyChanged += new PropertyChangedEventHandler(gradientColor_PropertyChanged);

				if (_btnNormalStateImage != null)
				{
					_btnNormalStateImage.Dispose();
					_btnNormalStateImage = null;
				}

				Invalidate();
			}
		}
		
		protected virtual Boolean ShouldSerializeGradientBackground()
		{
			return (_gradientBackground != null);
		}


		private InkColor _gradientBackgroundPressed;
		/// <summary>
		/// Градиентный цвет заднего фона, когда кнопка нажата.
		/// </summary>
		public InkColor GradientBackgroundPressed
		{
			get {return _gradientBackgroundPressed;}
			set
			{
				if (_gradientBackgroundPressed != null)
					_gradientBackgroundPressed.PropertyChanged -= new PropertyChangedEventHandler(gradientColor_PropertyChanged);
				_gradientBackgroundPressed = value;
				if (_gradientBackgroundPressed != null)
					_gradientBackgroundPressed.PropertyChanged += new PropertyChangedEventHandler(gradientColor_PropertyChanged);

				if (_btnPressedStateImage != null)
				{
					_btnPressedStateImage.Dispose();
					_btnPressedStateImage = null;
				}
			}
		}

		protected virtual Boolean ShouldSerializeGradientBackgroundPressed()
		{
			return (_gradientBackgroundPressed != null);
		}


		private InkColor _gradientBackgroundDisabled;
		/// <summary>
		/// Градиентный цвет заднего фона, когда кнопка недоступна
		/// </summary>
		public InkColor GradientBackgroundDisabled
		{
			get {return _gradientBackgroundDisabled;}
			set 
			{
				if (_gradientBackgroundDisabled != null)
					_gradientBackgroundDisabled.PropertyChanged -= new PropertyChangedEventHandler(gradientColor_PropertyChanged);
				_gradientBackgroundDisabled = value;
				if (_gradientBackgroundDisabled != null)
					_gradientBackgroundDisabled.PropertyChanged += new PropertyChangedEventHandler(gradientColor_PropertyChanged);

				if (_btnDisabledStateImage != null)
				{
					_btnDisabledStateImage.Dispose();
					_btnDisabledStateImage = null;
				}
			}
		}

		protected virtual Boolean ShouldSerializeGradientBackgroundDisabled()
		{
			// Persisted when a gradient object exists and at least one of its four colors is set;
			// a gradient whose colors are all Color.Empty is left out.
			if (_gradientBackgroundDisabled == null)
				return false;
			return ((_gradientBackgroundDisabled.Color1 != Color.Empty) ||
				(_gradientBackgroundDisabled.Color2 != Color.Empty) ||
				(_gradientBackgroundDisabled.Color3 != Color.Empty) ||
				(_gradientBackgroundDisabled.Color4 != Color.Empty)
				);
		}

		private InkColor _gradientBackgroundFocused;
		/// <summary>
		/// Градиентный цвет заднего фона кнопки, когда кнопка в фокусе
		/// </summary>
		public InkColor GradientBackgroundFocused
		{
			get {return _gradientBackgroundFocused;}
			set 
			{
				if (_gradientBackgroundFocused != null)
					_gradientBackgroundFocused.PropertyChanged -= new PropertyChangedEventHandler(gradientColor_PropertyChanged);
				_gradientBackgroundFocused = value;
				if (_gradientBackgroundFocused != null)
					_gradientBackgroundFocused.PropertyChanged += new PropertyChangedEventHandler(gradientColor_PropertyChanged);

				if (_btnFocusedStateImage != null)
				{
					_btnFocusedStateImage.Dispose();
					_btnFocusedStateImage = null;
				}
			}
		}

		protected virtual Boolean ShouldSerializeGradientBackgroundFocused()
		{
			if (_gradientBackgroundFocused == null)
				return false;
			return ((_gradientBackgroundFocused.Color1 != Color.Empty) ||
				(_gradientBackgroundFocused.Color2 != Color.Empty) ||
				(_gradientBackgroundFocused.Color3 != Color.Empty) ||
				(_gradientBackgroundFocused.Color4 != Color.Empty)
				);
		}
		#endregion

		#region Image properties

		/// <summary>
		/// Загрузка файла icon с диска. 
		/// Полный путь для файла этой иконки вычисляется относительно 
		/// папки, в которой расположена сборка.
		/// Имя файла задается в параметре 
		/// </summary>
		public virtual String ImageFileIcon
		{
			get{return iconFileName;}
			set
			{
				// Choosing a file clears the resource name, so only one icon source is stored and
				// serialized at a time; ImageResxIcon does the reverse.
				iconResourceName = String.Empty;
				iconFileName = value;

				if (String.IsNullOrEmpty(value)) 
				{
					// A cleared name releases the loaded icon, if any, and stops.
					if (GetOverlayIcon() != null)
					{
						GetOverlayIcon().Dispose();
						SetOverlayIcon(null);
					}
					return;
				}

				// Files are read only at run time; in design mode, only the name is kept.
				if ((iconFileName != null) &&
					(!IsDesignMode))
				{
					string appDir = GetAppPath();
					// The path is built by plain concatenation: for an application folder \App and
					// a value icons\ok.png, it becomes \App\icons\ok.png.
					string fullpathToIcon = appDir + @"\" + value;
					// A missing file is reported through ErrorReporter rather than thrown, and the
					// setter returns with the name still stored.
					if (!File.Exists(fullpathToIcon))
					{
						string message = "Заданный файл " + fullpathToIcon + " не существует!";
						ErrorReporter.Report(new ArgumentException(message));
						return;
					}

					// With UsePngLibrary off, only .png files are loaded here. A file named
					// ICON.PNG passes, because the extension is lowercased before the comparison.
					if (!WinCESettings.UsePngLibrary)
					{
						try
						{
							if (Path.GetExtension(fullpathToIcon).ToLower() != ".png")
							{
								string message = "Нужно указать файл формата png, а не " + fullpathToIcon + "!";
								ErrorReporter.Report(new ArgumentException(message));
							}
							else
							{
								SetOverlayIcon(DrawableImage.FromFile(fullpathToIcon));
							}
						}
						catch (Exception)
						{
							// Any exception from the extension check or from loading is reported
							// as a bad image format and ends the setter.
							string message = "Заданный файл " + fullpathToIcon + " имеет не верный формат изображения!";
							ErrorReporter.Report(new ArgumentException(message));
							return;
						}
					}

					// The icon size is read from the file even when the PNG library setting skips
					// loading the icon here. A file that could not be read stops above.
					using (Bitmap bm = new Bitmap(fullpathToIcon))
					{
						_imageIconSize = new Size(bm.Width, bm.Height);
					}
				}
			}
		}

		protected virtual Boolean ShouldSerializeImageFileIcon()
		{
			return ((iconFileName != null) && (!String.Empty.Equals(iconFileName)));
		}


		/// <summary>
		/// Загрузка иконки из ресурсов сборки: используется имя сборки и путь внутри.
		/// Так что ресурсы должны лежать внутри определенного пространства имен.
		/// </summary>
		public virtual String ImageResxIcon
		{
			get{return iconResourceName;}
			set
			{
				iconFileName = String.Empty;
				iconResourceName = value;

				// An empty or null name releases the current overlay icon and returns before any
				// loading.
				if (String.IsNullOrEmpty(value)) 
				{
					if (GetOverlayIcon() != null)
					{
						GetOverlayIcon().Dispose();
						SetOverlayIcon(null);
					}
					return;
				}

				// Resources are loaded only at run time and only when UsePngLibrary is off;
				// otherwise, only the name is stored.
				if ((!IsDesignMode) &&
					(iconResourceName != null) &&
					(!WinCESettings.UsePngLibrary))
				{
					try
					{
						if (Path.GetExtension(iconResourceName).ToLower() != ".png")
						{
							string message = "Нужно указать файл формата png, а не " + iconResourceName + "!";
							ErrorReporter.Report(new ArgumentException(message));
						}
						else
						{
							// GetCallingAssembly resolves the resource in the assembly whose code
							// set the property.
							Assembly assembly = Assembly.GetCallingAssembly();
							SetOverlayIcon(DrawableImage.FromResource(assembly, iconResourceName));
							// IconSize is updated from the loaded image only on this successful
							// path.
							_imageIconSize = new Size(GetOverlayIcon().GetImage().Width, GetOverlayIcon().GetImage().Height);
						}
					}
					catch (Exception)
					{
						// Covers both an unreadable image and a missing resource; the error is
						// reported, not thrown.
						string message = "Заданный файл " + iconResourceName + " имеет не верный формат изображения, или не существует!";
						ErrorReporter.Report(new ArgumentException(message));
					}
				}
			}
		}

		protected virtual Boolean ShouldSerializeImageResxIcon()
		{
			return ((iconResourceName != null) && (!String.Empty.Equals(iconResourceName)));
		}


		/// <summary>
		/// Loads the icon from the given assembly and repaints at once.
		/// </summary>
		public void LoadImageResxIconFromAssembly(Assembly anAssembly, String aResourceName)
		{
			LoadImageResxIconFromAssembly(anAssembly, aResourceName, true);
		}

		/// <param name="aRepaintRequired">Необходима ли перерисовка элемента управления</param>
		public void LoadImageResxIconFromAssembly(Assembly anAssembly, String aResourceName, Boolean aRepaintRequired)
		{
			// overlayIcon is passed by ref so LoadIconLayer can replace it in place.
			LoadIconLayer(ref overlayIcon, anAssembly, aResourceName, "_imageResxIcon");

			// Passing false lets a caller load several images and repaint once at the end.
			if (aRepaintRequired)
				RefreshControl(true);
		}

		public void LoadImageIconFromArray(Byte[] aData)
		{
			// A null array is ignored, and so is any data given at design time.
			if (aData == null)
				return;

			if (!IsDesignMode)
			{
				try
				{
					SetOverlayIcon(DrawableImage.FromBytes(aData));
				}
				catch (Exception exc)
				{
					// The message carries the control's Name and the inner exception text; the
					// error is reported, not thrown.
					string message = "Неправильный формат данных в качестве иконки в элементе управления " + Name + 
										". Внутренняя ошибка: " + exc.Message;
					
					ErrorReporter.Report(new ArgumentException(message));
				}
			}
		}

		
		/// <summary>
		/// Получение размеров загруженного файла иконки - в виде структуры Size.
		/// Иконка загружается с помощью свойств установки:
		/// * ImageResxIcon 
		/// * ImageFileIcon 
		/// * методов LoadImageResxIconFromAssembly, LoadImageIconFromArray
		/// </summary>
		public Size IconSize
		{
			get{return _imageIconSize;}
		}

		/// <summary>
		/// Привязка изображения, выбираемого при помощи дизайнера VS, 
		/// чтобы он не перетирал установку иконки
		/// </summary>
		public virtual Bitmap ImageDesignerIcon
		{
			get { return iconFallbackImage; }
			set 
			{
				// The designer's null assignments are ignored, so this property never clears an
				// icon that is already set.
				if (value != null) 
					ImageDesignerOnlyIcon = value;
			}
		}

		/// <summary>
		/// Never persisted; ImageDesignerOnlyIcon persists the same bitmap instead.
		/// </summary>
		protected virtual Boolean ShouldSerializeImageDesignerIcon()
		{
			return false;
		}


		/// <summary>
		/// Привязка изображения, выбираемого при помощи дизайнера VS, 
		/// чтобы он не перетирал установку иконки
		/// </summary>
		public virtual Bitmap ImageDesignerOnlyIcon
		{
			get { return iconFallbackImage; }
			set
			{
				// The previous bitmap is disposed only when a different one is assigned;
				// reassigning the same instance keeps it alive.
				if (iconFallbackImage != null && iconFallbackImage != value)
				{
					iconFallbackImage.Dispose();
					iconFallbackImage = null;
				}
				iconFallbackImage = value;

				// This (if) is here to force re-drawing when VS sets an icon, 
				// otherwise it wouldn't be displayed until user forces re-draw
				if (IsDesignMode)
					Invalidate();
			}
		}

		protected virtual Boolean ShouldSerializeImageDesignerOnlyIcon()
		{
			return (iconFallbackImage != null);
		}

		/// <summary>
		/// Позиция для иконки относительно левого верхнего угла кнопки
		/// </summary>
		public Point IconPosition
		{
			get { return iconOffset; }
			set
			{
				iconOffset = value;
				InvalidateImageCache();
				Invalidate();
			}
		}

		protected virtual Boolean ShouldSerializeIconPosition()
		{
			// The default icon offset is (2, 2) from the top-left corner; any other position is
			// persisted.
			Point defLoc = new Point(2, 2);
			return ((iconOffset.X != defLoc.X) || (iconOffset.Y != defLoc.Y));
		}		
		#endregion

		#region Text & misc properties
		/// <summary>
		/// Позиция текста относительно иконки
		/// </summary>
		public int TextMarginTopBottom
		{
			set
			{
				// An unchanged value returns early to avoid a cache rebuild.
				if (spacingY == value)
					return;

				spacingY = value;
				InvalidateImageCache();
				Invalidate();
			}
			get
			{
				return spacingY;
			}
		}

		protected virtual Boolean ShouldSerializeTextMarginTopBottom()
		{
			return (spacingY != 0);
		}

		/// <summary>
		/// Позиция текста относительно иконки по ширине
		/// </summary>
		public int TextMarginLeftRight
		{
			set
			{
				if (spacingX == value)
					return;

				spacingX = value;
				InvalidateImageCache();
				Invalidate();
			}
			get
			{
				return spacingX;
			}
		}

		protected virtual Boolean ShouldSerializeTextMarginLeftRight()
		{
			return (spacingX != 0);
		}
		#endregion
		#endregion

		#region Event handlers

		private void gradientColor_PropertyChanged(Object sender, System.EventArgs e)
		{
			// Changes raised while isPaintingBackground is set are ignored, so colors touched
			// during a paint do not trigger another invalidation.
			if (isPaintingBackground)
				return;

			// Only a visible button drops its cache and repaints; a hidden one keeps its cache.
			if (Visible)
			{
				InvalidateImageCache();
				Invalidate();
			}
		}

		/// <summary>
		/// Обработка события Mouse Down.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			// Only the left button arms the control; other buttons return without calling the base
			// handler.
			if (e.Button != System.Windows.Forms.MouseButtons.Left)
				return;

			// Capturing the mouse keeps move and release events coming to this control after the
			// pointer leaves it. OnMouseMove and OnMouseUp rely on this to test where the pointer
			// is.
			Capture = true;
			isArmed = true;
			// Pressed fires before focus moves and before the pressed look is drawn.
			_OnPressed();
			isHighlighted = true;
			if (!PreventFocus)
				Focus();
			// The base. prefix calls the base implementation directly, not this class's override,
			// so the four cached state bitmaps survive; switching to the pressed look just selects
			// the cached pressed bitmap.
			base.InvalidateImageCache();
			RefreshControl(false);
			base.OnMouseDown(e);
		}
		
		/// <summary>
		/// Repeats OnMouseDown's steps without the button check, mouse capture or base handler;
		/// PerformClick uses it.
		/// </summary>
		protected void OnMouseDownSimulate()
		{
			isArmed = true;
			_OnPressed();
			isHighlighted = true;
			if (!PreventFocus)
				Focus();
			base.InvalidateImageCache();
			RefreshControl(false);
		}

		/// <summary>
		/// Обработка события Mouse Move.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button != System.Windows.Forms.MouseButtons.Left)
				return;

			// Moves are ignored until a press has armed the button.
			if (!isArmed)
				return;

			// Example: after a press inside the button, dragging out makes check false, so the
			// normal look is drawn; dragging back in restores the pressed look. A repaint happens
			// only when the inside/outside state flips.
			bool check = IsPointInside(e.X, e.Y);
			if (check == isHighlighted)
				return;
			isHighlighted = check;
			base.InvalidateImageCache();
			Invalidate();
			// The base handler runs only when the highlight changed, because the early return
			// above skips it otherwise.
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Обработка события Mouse Up.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			// A release after disposal is ignored.
			if (IsDisposed)
				return;

			// The armed state is cleared and the normal look drawn before the inside test, so a
			// release outside the button restores the look without clicking.
			Capture = false;
			isArmed = false;
			isHighlighted = false;
			base.InvalidateImageCache();
			RefreshControl(false);

			if (!IsPointInside(e.X, e.Y))
				return;

			// Vibration and sound happen only for a release inside the button.
			Vibrate();
			PlaySound();
			base.OnMouseUp(e);

			// ShouldClick is set only around this call, so OnClick lets exactly this Click
			// through.
			ShouldClick = true;
			this.OnClick(EventArgs.Empty);
			ShouldClick = false;
		}

		/// <summary>
		/// Mirrors OnMouseUp without the position test, mouse capture release, vibration or sound;
		/// unless the control is disposed, it ends by raising Click through OnClick.
		/// </summary>
		protected void OnMouseUpSimulate()
		{
			if (IsDisposed)
				return;
			
			isArmed = false;
			isHighlighted = false;
			base.InvalidateImageCache();
			RefreshControl(false);

			ShouldClick = true;
			this.OnClick(EventArgs.Empty);
			ShouldClick = false;
		}

		/// <summary>
		/// Обработка события Click.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			// Clicks the framework raises on its own are dropped; only OnMouseUp and
			// OnMouseUpSimulate, which set ShouldClick, reach the base and its Click handlers.
			if (ShouldClick)
				base.OnClick(e);
		}


		/// <summary>
		/// Component's finalizer
		/// </summary>
		~TVistaButton()
		{
			// From the finalizer, only the disposed flag is set; managed members are left alone.
			_Dispose(false);
		}

		/// <summary>
		/// Release resources
		/// </summary>
		public void Dispose()
		{
			_Dispose(true);
			
			// Finalization is skipped because _Dispose(true) has already run.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A parent disposes its controls through Control.Dispose, which comes here. The finalizer
		/// path goes on to the base as before.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// _Dispose(true) calls base.Dispose(true) itself, so the base is not called again
			// here.
			if (disposing)
				_Dispose(true);
			else
				base.Dispose(false);
		}

		void _Dispose(Boolean aDisposing)
		{
			// Repeated calls return at once, so the painter and images are released only once.
			if (_isDisposed)
				return;

			// Managed members, including the event subscriptions to the four gradients, are
			// released only on disposal and never from the finalizer.
			if (aDisposing)  // if I'm Being Called from Dispose, then release the managed and unmanaged resources
			{
				if (_painter != null)
					_painter.Dispose();

				_gradientBackground.PropertyChanged -= new PropertyChangedEventHandler(gradientColor_PropertyChanged);
				_gradientBackgroundPressed.PropertyChanged -= new PropertyChangedEventHandler(gradientColor_PropertyChanged);
				_gradientBackgroundDisabled.PropertyChanged -= new PropertyChangedEventHandler(gradientColor_PropertyChanged);
				_gradientBackgroundFocused.PropertyChanged -= new PropertyChangedEventHandler(gradientColor_PropertyChanged);
				// Disposes the four cached state bitmaps and the base cache before the base
				// control is disposed.
				InvalidateImageCache();
				base.Dispose(true);
			}
			
			_isDisposed = true;
		}

		#endregion

		#region Methods
		/// <summary>
		/// Called after any change that alters the rendered look. Each cached bitmap is disposed
		/// and set to null so DrawContent renders it again, and the base cache is cleared last.
		/// </summary>
		internal override void InvalidateImageCache()
		{
			// Recreate background image
			if (_btnNormalStateImage != null)
			{
				_btnNormalStateImage.Dispose();
				_btnNormalStateImage = null;
			}
			if (_btnPressedStateImage != null)
			{
				_btnPressedStateImage.Dispose();
				_btnPressedStateImage = null;
			}
			if (_btnDisabledStateImage != null)
			{
				_btnDisabledStateImage.Dispose();
				_btnDisabledStateImage = null;
			}
			if (_btnFocusedStateImage != null)
			{
				_btnFocusedStateImage.Dispose();
				_btnFocusedStateImage = null;
			}

			base.InvalidateImageCache();
		}
		/// <summary>
		/// Handle Resize event
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// The cached bitmaps have the old bounds' size, so they must be rebuilt after a
			// resize.
			InvalidateImageCache();	// force re-creation of background picture
		}

		/// <summary>
		/// Processes focus set
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			// Focus changes which look is chosen, so the cache is cleared and the control
			// repainted.
			_isFocused = true;
			InvalidateImageCache();

			Invalidate();
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Processes focus loss
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			_isFocused = false;
			InvalidateImageCache();

			Invalidate();
			base.OnLostFocus(e);
		}

		/// <summary>
		/// Paints control
		/// </summary>
		internal override void DrawContent(Graphics graph, Point pos)
		{
			isReady = false;
			// With auto scaling off, the scale factor is forced to 1 × 1.
			if (!autoScaleEnabled)
			{
				scaleFactor = new SizeF((float)1, (float)1);
			}			

			// The parent's background is drawn first so the rounded corners show what lies behind
			// the button.
			DrawParentBackground(graph, pos);

			Bitmap bm = null;
			InkColor gradientColor;
			Color borderColor;
			Rectangle rect;
			// State priority: disabled, then pressed, then focused, then normal. Pressed needs
			// both isArmed and isHighlighted, so a press dragged outside the button shows the
			// normal or focused look.
			if (!Enabled) 
			{
				gradientColor = _gradientBackgroundDisabled;
				borderColor = _borderColorWhenDisabled;
				bm = _btnDisabledStateImage;
			} 
			else if (isArmed && isHighlighted) 
			{
				gradientColor = _gradientBackgroundPressed;
				borderColor = _borderColorWhenPressed;
				bm = _btnPressedStateImage;
			} 
			else 
			{
				if (_UseFocusIndication && (_isFocused || Focused))
				{
					if (_gradientBackgroundFocused != null)
					{
						// A focused gradient whose first and fourth colors are both Color.Empty
						// falls back to the normal gradient, so clearing those two colors turns
						// off the focused fill.
						if (_gradientBackgroundFocused.Color1.Equals(Color.Empty) && (_gradientBackgroundFocused.Color4.Equals(Color.Empty)))
							gradientColor = _gradientBackground;
						else
							gradientColor = _gradientBackgroundFocused;
					}
					else
						gradientColor = _gradientBackgroundFocused;

					borderColor = _borderColorWhenFocused;
					bm = _btnFocusedStateImage;
				}
				else
				{
					gradientColor = _gradientBackground;
					borderColor = _borderColor;
					bm = _btnNormalStateImage;
				}
			}
			
			// The rectangle starts at pos and takes the control's own width and height.
			rect = new Rectangle(pos.X, pos.Y, Bounds.Width, Bounds.Height); 
			
			// Off Windows CE, the body is painted directly each time and bm is left as it was. On
			// Windows CE, the body is rendered into the state bitmap (created when null) and drawn
			// from there.
			if (Environment.OSVersion.Platform != PlatformID.WinCE)
				DrawGradientBorder(graph, rect, gradientColor, borderColor);
			else
				_DrawCtlForCFNET(graph, ref bm, rect, gradientColor, borderColor);

			// The same state test is repeated to store bm back into its slot. It must stay in step
			// with the selection above, or a bitmap lands in another state's cache.
			if (!Enabled)
				_btnDisabledStateImage = bm;
			else if (isArmed && isHighlighted)
			{
				_btnPressedStateImage = bm;
			}
			else
			{
				if (_UseFocusIndication && (_isFocused || Focused))
				{
					_btnFocusedStateImage = bm;
				}
				else
					_btnNormalStateImage = bm;
			}

			// The icon and label are drawn over the body, and then OnPainted runs.
			DrawIconCF(graph, pos);

			DrawLabel(graph, pos);

			OnPainted(graph, pos);
		}
		
		/// <summary>
		/// Paints control
		/// </summary>
		internal override void DrawBackground(Graphics graph, Point pos)
		{
			isReady = false;
			Rectangle rect = new Rectangle(pos.X, pos.Y, Bounds.Width, Bounds.Height);

			// Only the normal, disabled and pressed looks are chosen here; the focused look is not
			// used on this path.
			InkColor gradientBackground = _gradientBackground;
			Color borderColor = _borderColor;
			if (!Enabled)
			{
				gradientBackground = _gradientBackgroundDisabled;
				borderColor = _borderColorWhenDisabled;
			}
			else if (isArmed && isHighlighted)
			{
				gradientBackground = _gradientBackgroundPressed;
				borderColor = _borderColorWhenPressed;
			}

			// Renders into a throwaway bitmap on every call, so nothing is cached on this path.
			DrawButton4Bound(graph, rect, gradientBackground, borderColor);
			DrawIconDesktop(graph, pos);

			DrawLabel(graph, pos);
		}

		/// <summary>
		/// Starting from a null bitmap makes _DrawCtlForCFNET create a new one, which is disposed
		/// after drawing.
		/// </summary>
		private void DrawButton4Bound(Graphics graph, Rectangle rect, InkColor gradientColor, Color borderColor)
		{
			Bitmap bm = null;
			_DrawCtlForCFNET(graph, ref bm, rect, gradientColor, borderColor);
			if (bm != null)
			{
				bm.Dispose();
				bm = null;
			}
		}

		void _DrawCtlForCFNET(Graphics graph, ref Bitmap aBm, Rectangle rect, InkColor gradientColor, Color borderColor)
		{
			// A cached bitmap is reused as is; a null one is created at rect's size and rendered
			// once.
			if (aBm == null)
			{
				aBm = new Bitmap(rect.Width, rect.Height);
				using (Graphics gfs = Graphics.FromImage(aBm))
				{
					// The border rectangle is one pixel smaller than the bitmap so the right and
					// bottom edges fall inside it: a 120 × 30 button draws its border in a 119 ×
					// 29 rectangle.
					Rectangle r = new Rectangle(0, 0, rect.Width - 1, rect.Height - 1);
					// The parent's background is drawn at the bitmap's origin so the transparent
					// corners carry it into the cache.
					DrawParentBackground(gfs, new Point(0, 0));
					DrawGradientBorder(gfs, r, gradientColor, borderColor);
				}
			}

			// Opacity 250 to 255 draws a plain copy; lower values go through DrawImageTransparent
			// with the raw opacity byte.
			if (_opacity >= 250)
				graph.DrawImage(aBm, rect.X, rect.Y);
			else
				ImageDrawer.DrawImageTransparent(graph, aBm, _opacity, rect.X, rect.Y);
		}

		/// <summary>
		/// Internal virtual, so subclasses in this assembly can replace how the body is drawn. On
		/// Windows CE, the painter is switched to OnPaintEvent mode before each draw.
		/// </summary>
		internal virtual void DrawGradientBorder(Graphics graph, Rectangle rect, InkColor gradientColor, Color borderColor)
		{
			if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				_painter.SetDrawMode(PaintMode.OnPaintEvent);
			}
			_painter.DrawButton4Bound(graph, rect, _radius, gradientColor, borderColor, _borderWidth);
		}
		#endregion
	}///End of class TVistaButton
}
