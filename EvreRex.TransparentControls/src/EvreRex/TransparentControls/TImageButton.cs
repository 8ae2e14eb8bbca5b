/*
 * A Windows Forms image button that draws a separate picture for its normal, pressed, focused and
 * disabled states, plus an overlay icon. It raises Pressed on a left-button press and, apart from
 * PerformClick, raises Click only when that button is released inside the control. Each state's
 * picture can come from a file beside the application, an embedded resource, a byte array, or a
 * class-wide static image shared by every instance. Per-instance images win over static ones, and
 * a state with no image of its own falls back to the normal one. The mouse handlers keep isArmed
 * and isHighlighted, which SelectImage and SelectImagePath read at paint time to choose a surface
 * or, when WinCESettings.UsePngLibrary is on, a file path and size. Load errors in the setters and
 * LoadImage...FromArray methods go to ErrorReporter instead of being thrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvreRex.Common.Environment;
namespace EvreRex.TransparentControls
{
    /// <summary>
    /// The static image fields below are class-wide, so a change through any Static... property
    /// affects every TImageButton at once. Instance state such as baseIcon, pressedIcon, normalPath
    /// and the size fields is read and written directly by the members here.
    /// </summary>
    public class TImageButton:TButtonBase
    {
        #region events

        /// <summary>
        /// Raised at the start of every press, from OnMouseDown for the left button and from
        /// OnMouseDownSimulate, before focus moves and before any Click. It is raised even when the
        /// press later ends outside the button and no Click follows.
        /// </summary>
        public event System.EventHandler Pressed;

        /// <summary>
        /// Subscribers run synchronously on the thread handling the press. With no subscribers the
        /// null check makes this a no-op.
        /// </summary>
        private void RaisePressed()
        {
            if (Pressed != null)
                Pressed(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Assembly searched by every Static...Resx setter, read when that setter runs. At run time
        /// it must be set first. When it is null, an error is reported and the load is still
        /// attempted inside the try block.
        /// </summary>
        public static System.Reflection.Assembly StaticAssemblyForResources;

        /// <summary>
        /// Each of the five states holds a file name, a resource name and one surface. A state's
        /// file and resource setters share that surface, so whichever runs last decides the image,
        /// while the other name is left unchanged.
        /// </summary>
        private static String staticImageFileDisabled;
        private static String staticImageResxDisabled;
        private static DrawableImage staticImageDisabled;
        private static String staticImageFileFocused;
        private static String staticImageResxFocused;
        private static DrawableImage staticImageFocused;
        private static String staticImageFileIcon;
        private static String staticImageResxIcon;
        private static DrawableImage staticImageIcon;
        private static String staticImageFileNormal;
        private static String staticImageResxNormal;
        private static DrawableImage staticImageNormal;
        private static String staticImageFilePressed;
        private static String staticImageResxPressed;
        private static DrawableImage staticImagePressed;

        /// <summary>
        /// The OnClick override forwards only while this is true. Any call that reaches the
        /// override while it is false, such as one raised by the framework itself, does nothing.
        /// OnMouseUp and OnMouseUpSimulate set it to true only around their own base.OnClick call,
        /// and derived code can read it there.
        /// </summary>
        protected Boolean ShouldClick;
        
        #region properties

        /// <summary>
        /// Stored in preventFocus. When true, a press does not move focus to the button.
        /// </summary>
        public Boolean PreventFocus
        {
            get { return preventFocus; }
            set { preventFocus = value; }
        }

        /// <summary>
        /// Assigning the current value skips both steps. A new value drops the image cache before
        /// Invalidate queues the repaint, so the next paint rebuilds the image with the new mode.
        /// </summary>
        public WrapperMode WrapperMode
        {
            get { return wrapMode; }
            set
            {
                if (wrapMode != value)
                {
                    wrapMode = value;
                    InvalidateImageCache();
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Automatic is treated as the default, so the designer writes this property only when
        /// another mode is chosen.
        /// </summary>
        protected virtual Boolean ShouldSerializeWrapperMode()
        {
            return wrapMode != WrapperMode.Automatic;
        }

        /// <summary>
        /// At run time this reopens the sound stream from the calling assembly, disposing the
        /// previous stream first. An empty string only releases the stream. A null value calls
        /// Equals with null and then goes on to look up the resource.
        /// </summary>
        public String SoundResx
        {
            get { return soundResourceName; }
            set
            {
                soundResourceName = value;
                if (!IsDesignMode)
                {
                    if (soundStream != null)
                    {
                        soundStream.Dispose();
                        soundStream = null;
                    }
                    if (!String.Empty.Equals(soundResourceName))
                    {
                        // GetCallingAssembly yields the assembly whose code invoked this setter. A
                        // button configured from a library therefore looks for the sound in that
                        // library, not in the application.
                        System.Reflection.Assembly wAssembly =
                            System.Reflection.Assembly.GetCallingAssembly();
                        String wResourceName = DrawableImage.GetResourceName(wAssembly, soundResourceName);
                        soundStream = System.Reflection.Assembly.GetCallingAssembly().
                            GetManifestResourceStream(wResourceName);
                    }
                }
            }
        }
        /// <summary>
        /// Null and empty both count as unset, so neither is written by the designer.
        /// </summary>
        protected virtual Boolean ShouldSerializeSoundResx()
        {
            return soundResourceName != null && soundResourceName.Length > 0;
        }

        /// <summary>
        /// Assigning an empty SoundResx first disposes any resource stream at run time, which
        /// leaves the byte array as the only sound source. In design mode the stream is not
        /// touched. A null array is stored as given.
        /// </summary>
        public void LoadSoundFromByteArray(Byte[] anArray)
        {
            SoundResx = string.Empty;
            soundData = anArray;
        }

        /// <summary>
        /// Decodes the bytes with DrawableImage.FromBytes into the overlay icon. A null array is
        /// ignored, and nothing is loaded in design mode. If decoding throws, SetOverlayIcon is
        /// never reached, so the old icon stays and the failure is reported as an ArgumentException
        /// naming the button. ImageFileIcon and ImageResxIcon keep their values, and no repaint is
        /// requested here.
        /// </summary>
        public void LoadImageIconFromArray(Byte[] aData)
        {
            if (aData == null)
                return;
            if (!IsDesignMode)
            {
                try
                {
                    SetOverlayIcon(DrawableImage.FromBytes(aData));
                }
                catch (Exception e)
                {
                    String wMessage = "Error while loading image icon for button " + this.Name + " : " + e.Message;
                    ErrorReporter.Report(new ArgumentException(wMessage));
                }
            }
        }

        /// <summary>
        /// Same rules as LoadImageIconFromArray, but for the base surface. The disabled, pressed
        /// and focused states fall back to this surface when they have none of their own.
        /// </summary>
        public void LoadImageNormalFromArray(Byte[] aData)
        {
            if (aData == null)
                return;
            if (!IsDesignMode)
            {
                try
                {
                    SetBaseIcon(DrawableImage.FromBytes(aData));
                }
                catch (Exception e)
                {
                    String wMessage = "Error while loading image normal for button " + this.Name + " : " + e.Message;
                    ErrorReporter.Report(new ArgumentException(wMessage));
                }
            }
        }

        /// <summary>
        /// Same rules as LoadImageIconFromArray, for the surface shown while the button is armed
        /// and the pointer is inside it.
        /// </summary>
        public void LoadImagePressedFromArray(Byte[] aData)
        {
            if (aData == null)
                return;
            if (!IsDesignMode)
            {
                try
                {
                    SetPressedIcon(DrawableImage.FromBytes(aData));
                }
                catch (Exception e)
                {
                    String wMessage = "Error while loading image pressed for button " + this.Name + " : " + e.Message;
                    ErrorReporter.Report(new ArgumentException(wMessage));
                }
            }
        }

        /// <summary>
        /// Same rules as LoadImageIconFromArray, for the surface CopySurfaceDisabled prefers while
        /// Enabled is false.
        /// </summary>
        public void LoadImageDisabledFromArray(Byte[] aData)
        {
            if (aData == null)
                return;
            if (!IsDesignMode)
            {
                try
                {
                    SetDisabledIcon(DrawableImage.FromBytes(aData));
                }
                catch (Exception e)
                {
                    String wMessage = "Error while loading image disabled for button " + this.Name + " : " + e.Message;
                    ErrorReporter.Report(new ArgumentException(wMessage));
                }
            }
        }

        /// <summary>
        /// Same rules as LoadImageIconFromArray, for the surface CopySurfaceFocused prefers while
        /// the control has focus and is not pressed.
        /// </summary>
        public void LoadImageFocusedFromArray(Byte[] aData)
        {
            if (aData == null)
                return;
            if (!IsDesignMode)
            {
                try
                {
                    SetFocusedIcon(DrawableImage.FromBytes(aData));
                }
                catch (Exception e)
                {
                    String wMessage = "Error while loading image focused for button " + this.Name + " : " + e.Message;
                    ErrorReporter.Report(new ArgumentException(wMessage));
                }
            }
        }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public int VibratePeriod
        {
            get { return vibratePeriod; }
            set { vibratePeriod = value; }
        }
        /// <summary>
        /// Zero is the default, so the designer writes only a non-zero period.
        /// </summary>
        protected virtual Boolean ShouldSerializeVibratePeriod()
        {
            return vibratePeriod != 0;
        }

        /// <summary>
        /// Setting a file clears the resource name for the same state (normalResourceName), so the file and
        /// the resource for one state never both apply. The old surface is disposed before the new
        /// file is checked, so a bad path leaves the state without an image. Paths are relative to
        /// the folder of the executing assembly.
        /// </summary>
        public virtual System.String ImageFileNormal
        {
            get { return normalPath; }
            set
            {
                // Reassigning the same path returns at once, so the file is not reloaded even if
                // it changed on disk. Only a different string clears the resource name and
                // reloads.
                if (normalPath != value)
                {
                    normalResourceName = String.Empty;
                    normalPath = value;
                    if (GetBaseIcon() != null)
                    {
                        GetBaseIcon().Dispose();
                        SetBaseIcon(null);
                    }
                    InvalidateImageCache();
                    Invalidate();
                    // Null or empty stops here after the release, which is how the image is
                    // removed. CopySurfaceNormal then falls back to the static normal surface, if
                    // one is set.
                    if (value == null || value.Length == 0)
                        return;
                    if (!IsDesignMode)
                    {
                        String wDirectory = GetAppPath();
                        // If GetAppPath returns "\Program Files\App" and the value is
                        // "img\ok.png", the full path becomes "\Program Files\App\img\ok.png". The
                        // value is appended after a single backslash with no other normalisation.
                        String wFullPath = wDirectory + "\\" + value;
                        if (!System.IO.File.Exists(wFullPath))
                        {
                            String wMessage = "Tile.ImageFileNormal = " + normalPath + " doesn't exist !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        // Without the PNG library the image is decoded now into a surface. With
                        // the library, no surface is made; only the file's size is recorded, and
                        // SelectImagePath hands the path to the painter later.
                        if (!WinCESettings.UsePngLibrary)
                        {
                            try
                            {
                                // The extension test lowercases first, so "OK.PNG" passes and
                                // "ok.bmp" is rejected with a report and no surface. A failure
                                // inside FromFile lands in the catch and produces the same report.
                                String wExtension = System.IO.Path.GetExtension(wFullPath).ToLower();
                                if (wExtension != ".png")
                                {
                                    String wMessage = "Tile.ImageFileNormal = " + normalPath + " is not a PNG File !";
                                    ErrorReporter.Report(new ArgumentException(wMessage));
                                    return;
                                }
                                SetBaseIcon(DrawableImage.FromFile(wFullPath));
                            }
                            catch (Exception)
                            {
                                String wMessage = "Tile.ImageFileNormal = " + normalPath + " is not a PNG File !";
                                ErrorReporter.Report(new ArgumentException(wMessage));
                            }
                        }
                        else
                        {
                            // normalSize is returned by GetNormalPath. It is also the fallback
                            // size that GetDisabledPath, GetPressedPath and GetFocusedPath return
                            // when their own path is empty.
                            normalSize = GetImageSize(wFullPath);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Null and empty both count as unset for the designer.
        /// </summary>
        protected virtual Boolean ShouldSerializeImageFileNormal()
        {
            return normalPath != null && !String.Empty.Equals(normalPath);
        }

        /// <summary>
        /// Follows the same rules as ImageFileNormal, but for the pressed state, clearing the
        /// pressed resource name (pressedResourceName).
        /// </summary>
        public virtual System.String ImageFilePressed
        {
            get { return pressedPath; }
            set
            {
                if (pressedPath != value)
                {
                    pressedResourceName = String.Empty;
                    pressedPath = value;
                    if (GetPressedIcon() != null)
                    {
                        GetPressedIcon().Dispose();
                        SetPressedIcon(null);
                    }
                    InvalidateImageCache();
                    Invalidate();
                    if (value == null || value.Length == 0)
                        return;
                    if (!IsDesignMode)
                    {
                        String wDirectory = GetAppPath();
                        String wFullPath = wDirectory + "\\" + value;
                        if (!System.IO.File.Exists(wFullPath))
                        {
                            String wMessage = "Tile.ImageFilePressed = " + wFullPath + " doesn't exist !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        if (!WinCESettings.UsePngLibrary)
                        {
                            try
                            {
                                String wExtension = System.IO.Path.GetExtension(wFullPath).ToLower();
                                if (wExtension != ".png")
                                {
                                    String wMessage = "Tile.ImageFilePressed = " + wFullPath + " is not a PNG File !";
                                    ErrorReporter.Report(new ArgumentException(wMessage));
                                    return;
                                }
                                SetPressedIcon(DrawableImage.FromFile(wFullPath));
                            }
                            catch (Exception)
                            {
                                String wMessage = "Tile.ImageFilePressed = " + wFullPath + " is not a PNG File !";
                                ErrorReporter.Report(new ArgumentException(wMessage));
                            }

                        }
                        else
                        {
                            // pressedSize is read by GetPressedPath only while pressedPath is
                            // non-empty. Otherwise the normal path and size are used.
                            pressedSize = GetImageSize(wFullPath);
                        }
                    }
                }
            }
        }
        protected virtual Boolean ShouldSerializeImageFilePressed()
        {
            return pressedPath != null && !String.Empty.Equals(pressedPath);
        }

        /// <summary>
        /// Overlay icon file, set in the same order as ImageFileNormal but with no size branch.
        /// With the PNG library on, only the name is stored and no surface is loaded.
        /// </summary>
        public virtual System.String ImageFileIcon
        {
            get { return iconFileName; }
            set
            {
                if (iconFileName != value)
                {
                    iconResourceName = String.Empty;
                    iconFileName = value;
                    if (GetOverlayIcon() != null)
                    {
                        GetOverlayIcon().Dispose();
                        SetOverlayIcon(null);
                    }
                    InvalidateImageCache();
                    Invalidate();
                    if (value == null || value.Length == 0)
                        return;
                    if (!IsDesignMode)
                    {
                        String wDirectory = GetAppPath();
                        String wFullPath = wDirectory + "\\" + value;
                        if (!System.IO.File.Exists(wFullPath))
                        {
                            String wMessage = "Tile.ImageFileIcon = " + wFullPath + " doesn't exist !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        if (!WinCESettings.UsePngLibrary)
                        {
                            try
                            {
                                String wExtension = System.IO.Path.GetExtension(wFullPath).ToLower();
                                if (wExtension != ".png")
                                {
                                    String wMessage = "Tile.ImageFileIcon = " + wFullPath + " is not a PNG File !";
                                    ErrorReporter.Report(new ArgumentException(wMessage));
                                    return;
                                }
                                SetOverlayIcon(DrawableImage.FromFile(wFullPath));
                            }
                            catch (Exception)
                            {
                                String wMessage = "Tile.ImageFileIcon = " + wFullPath + " is not a PNG File !";
                                ErrorReporter.Report(new ArgumentException(wMessage));
                            }
                        }
                    }
                }
            }
        }
        protected virtual Boolean ShouldSerializeImageFileIcon()
        {
            return iconFileName != null && !String.Empty.Equals(iconFileName);
        }

        #region static properties

        /// <summary>
        /// Each static property passes its own name field and surface field by reference, so the
        /// helper can replace both in place. Every button reads the new surface on its next paint.
        /// </summary>
        public static System.String StaticImageFileDisabled
        {
            get { return staticImageFileDisabled; }
            set
            {
                SetStaticImageFile(ref staticImageDisabled, ref staticImageFileDisabled, value);
            }
        }

        /// <summary>
        /// The resource is looked up in StaticAssemblyForResources, not in the calling assembly.
        /// </summary>
        public static System.String StaticImageResxDisabled
        {
            get { return staticImageResxDisabled; }
            set
            {
                SetStaticImageResource(ref staticImageDisabled, ref staticImageResxDisabled, value);
            }
        }

        public static System.String StaticImageFileFocused
        {
            get { return staticImageFileFocused; }
            set
            {
                if (staticImageFileFocused != value)
                {
                    SetStaticImageFile(ref staticImageFocused, ref staticImageFileFocused, value);
                }
            }
        }

        public static System.String StaticImageResxFocused
        {
            get { return staticImageResxFocused; }
            set
            {
                SetStaticImageResource(ref staticImageFocused, ref staticImageResxFocused, value);
            }
        }

        /// <summary>
        /// DrawIconStaticCF draws this shared surface at IconPosition.
        /// </summary>
        public static System.String StaticImageFileIcon
        {
            get { return staticImageFileIcon; }
            set
            {
                SetStaticImageFile(ref staticImageIcon, ref staticImageFileIcon, value);
            }
        }

        public static System.String StaticImageResxIcon
        {
            get { return staticImageResxIcon; }
            set
            {
                SetStaticImageResource(ref staticImageIcon, ref staticImageResxIcon, value);
            }
        }

        /// <summary>
        /// CopySurfaceNormal uses this whenever a button has no baseIcon, which makes it the last
        /// fallback for every state.
        /// </summary>
        public static System.String StaticImageFileNormal
        {
            get { return staticImageFileNormal; }
            set
            {
                SetStaticImageFile(ref staticImageNormal, ref staticImageFileNormal, value);
            }
        }

        public static System.String StaticImageResxNormal
        {
            get { return staticImageResxNormal; }
            set
            {
                SetStaticImageResource(ref staticImageNormal, ref staticImageResxNormal, value);
            }
        }

        /// <summary>
        /// Besides painting, the mouse handlers check this surface to decide whether a press or a
        /// drag needs a repaint.
        /// </summary>
        public static System.String StaticImageFilePressed
        {
            get { return staticImageFilePressed; }
            set
            {
                SetStaticImageFile(ref staticImagePressed, ref staticImageFilePressed, value);
            }
        }

        public static System.String StaticImageResxPressed
        {
            get { return staticImageResxPressed; }
            set
            {
                SetStaticImageResource(ref staticImagePressed, ref staticImageResxPressed, value);
            }
        }
        #endregion

        /// <summary>
        /// Follows the same rules as ImageFileNormal, but for the disabled state. It is stored in
        /// disabledPath and clears disabledResourceName.
        /// </summary>
        public virtual System.String ImageFileDisabled
        {
            get { return disabledPath; }
            set
            {
                if (disabledPath != value)
                {
                    // The disabled file name and resource name replace each other in the same way
                    // as for the normal state.
                    disabledResourceName = String.Empty;
                    disabledPath = value;
                    if (GetDisabledIcon() != null)
                    {
                        GetDisabledIcon().Dispose();
                        SetDisabledIcon(null);
                    }
                    InvalidateImageCache();
                    Invalidate();
                    if (value == null || value.Length == 0)
                        return;
                    if (!IsDesignMode)
                    {
                        String wDirectory = GetAppPath();
                        String wFullPath = wDirectory + "\\" + value;
                        if (!System.IO.File.Exists(wFullPath))
                        {
                            String wMessage = "Tile.ImageFileDisabled = " + wFullPath + " doesn't exist !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        if (!WinCESettings.UsePngLibrary)
                        {
                            try
                            {
                                String wExtension = System.IO.Path.GetExtension(wFullPath).ToLower();
                                if (wExtension != ".png")
                                {
                                    String wMessage = "Tile.ImageFileDisabled = " + wFullPath + " is not a PNG File !";
                                    ErrorReporter.Report(new ArgumentException(wMessage));
                                    return;
                                }
                                SetDisabledIcon(DrawableImage.FromFile(wFullPath));
                            }
                            catch (Exception)
                            {
                                String wMessage = "Tile.ImageFileDisabled = " + wFullPath + " is not a PNG File !";
                                ErrorReporter.Report(new ArgumentException(wMessage));
                            }
                        }
                        else
                        {
                            // disabledSize is read by GetDisabledPath while disabledPath is
                            // non-empty.
                            disabledSize = GetImageSize(wFullPath);
                        }

                    }
                }
            }
        }
        protected virtual Boolean ShouldSerializeImageFileDisabled()
        {
            return disabledPath != null && !String.Empty.Equals(disabledPath);
        }

        /// <summary>
        /// Follows the same rules as ImageFileNormal, but for the focused state. It clears
        /// focusedResourceName, which holds the focused resource name.
        /// </summary>
        public virtual System.String ImageFileFocused
        {
            get { return focusedPath; }
            set
            {
                if (focusedPath != value)
                {
                    // The focused file name and resource name replace each other in the same way
                    // as for the normal state.
                    focusedResourceName = String.Empty;
                    focusedPath = value;
                    if (GetFocusedIcon() != null)
                    {
                        GetFocusedIcon().Dispose();
                        SetFocusedIcon(null);
                    }
                    InvalidateImageCache();
                    Invalidate();
                    if (value == null || value.Length == 0)
                        return;
                    if (!IsDesignMode)
                    {
                        String wDirectory = GetAppPath();
                        String wFullPath = wDirectory + "\\" + value;
                        if (!System.IO.File.Exists(wFullPath))
                        {
                            String wMessage = "Tile.ImageFileFocused = " + wFullPath + " doesn't exist !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        if (!WinCESettings.UsePngLibrary)
                        {
                            try
                            {
                                String wExtension = System.IO.Path.GetExtension(wFullPath).ToLower();
                                if (wExtension != ".png")
                                {
                                    String wMessage = "Tile.ImageFileFocused = " + wFullPath + " is not a PNG File !";
                                    ErrorReporter.Report(new ArgumentException(wMessage));
                                    return;
                                }
                                SetFocusedIcon(DrawableImage.FromFile(wFullPath));
                            }
                            catch (Exception)
                            {
                                String wMessage = "Tile.ImageFileFocused = " + wFullPath + " is not a PNG File !";
                                ErrorReporter.Report(new ArgumentException(wMessage));
                            }

                        }
                        else
                        {
                            // focusedSize is read by GetFocusedPath while focusedPath is
                            // non-empty.
                            focusedSize = GetImageSize(wFullPath);
                        }
                    }
                }
            }
        }
        protected virtual Boolean ShouldSerializeImageFileFocused()
        {
            return focusedPath != null && !String.Empty.Equals(focusedPath);
        }

        /// <summary>
        /// Setting a resource name clears the file name for this state. The resource is read from
        /// the calling assembly. An empty value only releases the loaded surface, if any.
        /// </summary>
        public virtual System.String ImageResxNormal
        {
            get { return normalResourceName; }
            set
            {
                // Unlike the file setter, there is no unchanged-value check. Assigning the same
                // name reloads the resource, and the file path is cleared on every assignment.
                normalPath = String.Empty;
                normalResourceName = value;
                // For the normal state, releasing the surface also invalidates the cache and
                // repaints, but only when a surface existed.
                if (value == null || value.Length == 0)
                {
                    if (GetBaseIcon() != null)
                    {
                        GetBaseIcon().Dispose();
                        SetBaseIcon(null);
                        InvalidateImageCache();
                        Invalidate();
                    }
                    return;
                }
                if (!IsDesignMode && value != null)
                {
                    try
                    {
                        // The resource name itself must end in .png, in any case. Any other
                        // extension is rejected with a report before any lookup is made.
                        String wExtension = System.IO.Path.GetExtension(normalResourceName).ToLower();
                        if (wExtension != ".png")
                        {
                            String wMessage = "ResxNormal : " + normalResourceName + " must be a Png file";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        // This is the assembly whose code ran the setter, so resources must be
                        // embedded there. LoadImageResxNormalFromAssembly covers the case where
                        // they live elsewhere.
                        System.Reflection.Assembly wAssembly =
                            System.Reflection.Assembly.GetCallingAssembly();
                        // If FromResource throws, SetBaseIcon is not reached, the previous surface
                        // stays in place, and the failure is reported as a resource that was not
                        // found.
                        SetBaseIcon(DrawableImage.FromResource(wAssembly, normalResourceName));
                    }
                    catch (Exception)
                    {
                        String wMessage = "ResxNormal : " + normalResourceName + " not found. Did you embed it ?";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }
                }
            }
        }
        protected virtual Boolean ShouldSerializeImageResxNormal()
        {
            return normalResourceName != null && !String.Empty.Equals(normalResourceName);
        }
        
        /// <summary>
        /// Convenience overload that always repaints after loading.
        /// </summary>
        public void LoadImageResxNormalFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName)
        {
            LoadImageResxNormalFromAssembly(anAssembly,aResourceName,true);
        }

        /// <summary>
        /// Loads into baseIcon from an explicit assembly, with the property name passed alongside.
        /// Passing false lets several layers be loaded and then refreshed with one RefreshControl
        /// call. The resource and file name fields are not updated, so ImageResxNormal keeps
        /// returning its earlier value.
        /// </summary>
        public void LoadImageResxNormalFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName,Boolean aRepaintRequired)
        {
            LoadIconLayer(ref baseIcon, anAssembly, aResourceName, "ImageResxNormal");
            if (aRepaintRequired)
                RefreshControl(true);
            
        }

        public virtual System.String ImageResxPressed
        {
            get { return pressedResourceName; }
            set
            {
                // Follows ImageResxNormal, except that clearing the name only disposes the surface
                // and requests no cache invalidation or repaint.
                pressedPath = String.Empty;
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
                if (!IsDesignMode && value != null)
                {
                    try
                    {
                        String wExtension = System.IO.Path.GetExtension(pressedResourceName).ToLower();
                        if (wExtension != ".png")
                        {
                            String wMessage = "ResxPressed : " + pressedResourceName + " is not a PNG File !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        System.Reflection.Assembly wAssembly =
                            System.Reflection.Assembly.GetCallingAssembly();
                        SetPressedIcon(DrawableImage.FromResource(wAssembly, pressedResourceName));
                    }
                    catch (Exception)
                    {
                        String wMessage = "ResxPressed : " + pressedResourceName + " not found. Did you embed it ?";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }
                }
            }
        }

        public void LoadImageResxPressedFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName)
        {
            LoadImageResxPressedFromAssembly(anAssembly, aResourceName, true);
        }

        /// <summary>
        /// Same as LoadImageResxNormalFromAssembly, but fills pressedIcon, which OnMouseDown and
        /// OnMouseUp also check to decide whether to repaint.
        /// </summary>
        public void LoadImageResxPressedFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName, Boolean aRepaintRequired)
        {
            LoadIconLayer(ref pressedIcon, anAssembly, aResourceName, "ImageResxPressed");
            if (aRepaintRequired)
                RefreshControl(true);
        }

        /// <summary>
        /// Null and empty both count as unset.
        /// </summary>
        protected virtual Boolean ShouldSerializeImageResxPressed()
        {
            return pressedResourceName != null && !String.Empty.Equals(pressedResourceName);
        }

        /// <summary>
        /// Same pattern as ImageResxPressed, but for the disabled state, stored in disabledResourceName.
        /// </summary>
        public virtual System.String ImageResxDisabled
        {
            get { return disabledResourceName; }
            set
            {
                disabledPath = String.Empty;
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
                if (!IsDesignMode && value != null)
                {
                    try
                    {
                        String wExtension = System.IO.Path.GetExtension(disabledResourceName).ToLower();
                        if (wExtension != ".png")
                        {
                            String wMessage = "ResxDisabled : " + disabledResourceName + " is not a PNG File !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        System.Reflection.Assembly wAssembly =
                            System.Reflection.Assembly.GetCallingAssembly();
                        SetDisabledIcon(DrawableImage.FromResource(wAssembly, disabledResourceName));
                    }
                    catch (Exception)
                    {
                        String wMessage = "ResxDisabled : " + disabledResourceName + " not found. Did you embed it ?";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }
                }
            }
        }
        protected virtual Boolean ShouldSerializeImageResxDisabled()
        {
            return disabledResourceName != null && !String.Empty.Equals(disabledResourceName);
        }

        public void LoadImageResxDisabledFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName)
        {
            LoadImageResxDisabledFromAssembly(anAssembly, aResourceName, true);
        }

        /// <summary>
        /// Same as LoadImageResxNormalFromAssembly, but fills disabledIcon. The repaint is optional
        /// here too.
        /// </summary>
        public void LoadImageResxDisabledFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName, Boolean aRepaintRequired)
        {
            LoadIconLayer(ref disabledIcon, anAssembly, aResourceName, "ImageResxDisabled");
            if (aRepaintRequired)
                RefreshControl(true);
        }

        /// <summary>
        /// Same pattern as ImageResxPressed, but for the focused state, stored in focusedResourceName.
        /// </summary>
        public virtual System.String ImageResxFocused
        {
            get { return focusedResourceName; }
            set
            {
                focusedPath = String.Empty;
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
                if (!IsDesignMode && value != null)
                {
                    try
                    {
                        String wExtension = System.IO.Path.GetExtension(focusedResourceName).ToLower();
                        if (wExtension != ".png")
                        {
                            String wMessage = "ResxFocused : " + focusedResourceName + " is not a PNG File !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        System.Reflection.Assembly wAssembly =
                            System.Reflection.Assembly.GetCallingAssembly();
                        SetFocusedIcon(DrawableImage.FromResource(wAssembly, focusedResourceName));
                    }
                    catch (Exception)
                    {
                        String wMessage = "ResxFocused : " + focusedResourceName + " not found. Did you embed it ?";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }
                }
            }
        }

        protected virtual Boolean ShouldSerializeImageResxFocused()
        {
            return focusedResourceName != null && !String.Empty.Equals(focusedResourceName);
        }

        public void LoadImageResxFocusedFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName)
        {
            LoadImageResxFocusedFromAssembly(anAssembly, aResourceName, true);
        }

        /// <summary>
        /// Same as LoadImageResxNormalFromAssembly, but fills focusedIcon, which is used only while
        /// the control has focus and is not pressed.
        /// </summary>
        public void LoadImageResxFocusedFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName, Boolean aRepaintRequired)
        {
            LoadIconLayer(ref focusedIcon, anAssembly, aResourceName, "ImageResxFocused");
            if (aRepaintRequired)
                RefreshControl(true);
        }

        /// <summary>
        /// Same pattern as ImageResxPressed, but for the overlay icon, stored in iconResourceName.
        /// </summary>
        public virtual System.String ImageResxIcon
        {
            get { return iconResourceName; }
            set
            {
                // The overlay file name is cleared on every assignment, as the other resource
                // setters do for their state.
                iconFileName = String.Empty;
                iconResourceName = value;
                if (value == null || value.Length == 0)
                {
                    if (GetOverlayIcon() != null)
                    {
                        GetOverlayIcon().Dispose();
                        SetOverlayIcon(null);
                    }
                    return;
                }
                if (!IsDesignMode && value != null)
                {
                    try
                    {
                        String wExtension = System.IO.Path.GetExtension(iconResourceName).ToLower();
                        if (wExtension != ".png")
                        {
                            String wMessage = "ResxIcon : " + iconResourceName + " is not a PNG File !";
                            ErrorReporter.Report(new ArgumentException(wMessage));
                            return;
                        }
                        System.Reflection.Assembly wAssembly =
                            System.Reflection.Assembly.GetCallingAssembly();
                        SetOverlayIcon(DrawableImage.FromResource(wAssembly, iconResourceName));
                    }
                    catch (Exception)
                    {
                        String wMessage = "ResxIcon : " + iconResourceName + " not found. Did you embed it ?";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }
                }
            }
        }
        protected virtual Boolean ShouldSerializeImageResxIcon()
        {
            return iconResourceName != null && !String.Empty.Equals(iconResourceName);
        }

        public void LoadImageResxIconFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName)
        {
            LoadImageResxIconFromAssembly(anAssembly, aResourceName, true);
        }

        /// <summary>
        /// Same as LoadImageResxNormalFromAssembly, but fills overlayIcon. ImageResxIcon and
        /// ImageFileIcon are left unchanged.
        /// </summary>
        public void LoadImageResxIconFromAssembly(System.Reflection.Assembly anAssembly, String aResourceName, Boolean aRepaintRequired)
        {
            LoadIconLayer(ref overlayIcon, anAssembly, aResourceName, "ImageResxIcon");
            if (aRepaintRequired)
                RefreshControl(true);
        }

        /// <summary>
        /// Setting null is ignored, so this property can never clear the designer image. It is
        /// never serialized; ImageDesignerOnlyNormal carries the value.
        /// </summary>
        public virtual System.Drawing.Bitmap ImageDesignerNormal
        {
            get { return normalImage; }
            set
            {
                if (value != null)
                    ImageDesignerOnlyNormal = value;
            }
        }
        /// <summary>
        /// Always false, so the designer writes this bitmap only through ImageDesignerOnlyNormal
        /// and never writes it twice.
        /// </summary>
        protected virtual Boolean ShouldSerializeImageDesignerNormal()
        {
            return false;
        }
        /// <summary>
        /// Takes ownership of the bitmap and disposes the previous one, unless the same instance is
        /// assigned again. It repaints only in design mode.
        /// </summary>
        public virtual System.Drawing.Bitmap ImageDesignerOnlyNormal
        {
            get { return normalImage; }
            set
            {
                if (normalImage != null && normalImage != value)
                {
                    normalImage.Dispose();
                    normalImage = null;
                }
                normalImage = value;
                // At run time the bitmap is stored without a repaint.
                if (!IsDesignMode)
                    return;
                Invalidate();
            }
        }
        protected virtual Boolean ShouldSerializeImageDesignerOnlyNormal()
        {
            return normalImage != null;
        }

		/// <summary>
		/// Designer bitmap that CopySurfacePressed pairs with the pressed surface, whether that
		/// surface is per-instance or static.
		/// </summary>
		internal virtual Bitmap GetDesignerPressed()
        {
            return pressedImage;
        }
        /// <summary>
        /// Same ownership rule as ImageDesignerOnlyNormal: a different bitmap disposes the old one,
        /// while the same instance is kept. A repaint is requested only in design mode.
        /// </summary>
        internal virtual void SetDesignerPressed(Bitmap bitmap)
        {
            if (pressedImage != null && pressedImage != bitmap)
            {
                pressedImage.Dispose();
                pressedImage = null;
            }
            pressedImage = bitmap;
            if (!IsDesignMode)
                return;
            Invalidate();
        }
        protected virtual Boolean ShouldSerializeImageDesignerPressed()
        {
            return pressedImage != null;
        }

        /// <summary>
        /// As with ImageDesignerNormal, null is ignored. The value is stored in iconFallbackImage
        /// through ImageDesignerOnlyIcon.
        /// </summary>
        public virtual System.Drawing.Bitmap ImageDesignerIcon
        {
            get { return iconFallbackImage; }
            set
            {
                if (value != null)
                    ImageDesignerOnlyIcon = value;
            }
        }
        /// <summary>
        /// Always false, so only ImageDesignerOnlyIcon carries the icon bitmap into designer code.
        /// </summary>
        protected virtual Boolean ShouldSerializeImageDesignerIcon()
        {
            return false;
        }
        /// <summary>
        /// Takes ownership of the bitmap: a different one disposes the previous iconFallbackImage.
        /// Repaints only in design mode.
        /// </summary>
        public virtual System.Drawing.Bitmap ImageDesignerOnlyIcon
        {
            get { return iconFallbackImage; }
            set
            {
                if (iconFallbackImage != null && iconFallbackImage != value)
                {
                    iconFallbackImage.Dispose();
                    iconFallbackImage = null;
                }
                iconFallbackImage = value;
                if (!IsDesignMode)
                    return;
                Invalidate();
            }
        }
        protected virtual Boolean ShouldSerializeImageDesignerOnlyIcon()
        {
            return iconFallbackImage != null;
        }

		/// <summary>
		/// Designer bitmap that CopySurfaceDisabled pairs with either the per-instance or the
		/// static disabled surface.
		/// </summary>
		internal virtual Bitmap GetDesignerDisabled()
        {
            return disabledImage;
        }
        /// <summary>
        /// Same ownership and repaint rules as SetDesignerPressed, applied to disabledImage.
        /// </summary>
        internal virtual void SetDesignerDisabled(Bitmap bitmap)
        {
            if (disabledImage != null && disabledImage != bitmap)
            {
                disabledImage.Dispose();
                disabledImage = null;
            }
            disabledImage = bitmap;
            if (!IsDesignMode)
                return;
            Invalidate();
        }
        protected virtual Boolean ShouldSerializeImageDesignerDisabled()
        {
            return disabledImage != null;
        }

        /// <summary>
        /// Storage lives behind GetAlignment and SetAlignment, so any validation or repaint is done
        /// by them.
        /// </summary>
        public Alignment ImageAlignment
        {
            get { return GetAlignment(); }
            set
            {
                SetAlignment(value);
            }
        }
        protected virtual Boolean ShouldSerializeImageAlignment()
        {
            return ImageAlignment != Alignment.TopLeft;
        }
        /// <summary>
        /// Pairs with ShouldSerializeImageAlignment, which gives the designer a Reset command that
        /// restores TopLeft and leaves it unwritten.
        /// </summary>
        public void ResetImageAlignment()
        {
            ImageAlignment = Alignment.TopLeft;
        }

        #region public properties
        

        /// <summary>
        /// Offset of the icon from the drawing location, in unscaled units. DrawIconStaticCF
        /// multiplies it by scaleFactor. Every assignment invalidates, even assigning the same
        /// point.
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

        /// <summary>
        /// (2, 2) is treated as the default. Any other point, for example (0, 2), is serialized.
        /// </summary>
        protected virtual Boolean ShouldSerializeIconPosition()
        {
            Point wDefaultOffset = new Point(2, 2);
            return iconOffset.X != wDefaultOffset.X || iconOffset.Y != wDefaultOffset.Y;
        }

        /// <summary>
        /// Marked Obsolete and mapped onto spacingY. Only a change invalidates the cache and
        /// repaints, and zero is treated as the default.
        /// </summary>
        [Obsolete]
        public int TextMarginTopBottom
        {
            get { return spacingY; }
            set
            {
                if (spacingY != value)
                {
                    spacingY = value;
                    InvalidateImageCache();
                    Invalidate();
                }
            }
        }
        protected virtual Boolean ShouldSerializeTextMarginTopBottom()
        {
            return spacingY != 0;
        }
        /// <summary>
        /// Marked Obsolete and mapped onto spacingX, with the same change check and zero default as
        /// TextMarginTopBottom.
        /// </summary>
        [Obsolete]
        public int TextMarginLeftRight
        {
            get { return spacingX; }
            set
            {
                if (spacingX != value)
                {
                    spacingX = value;
                    InvalidateImageCache();
                    Invalidate();
                }
            }
        }
        protected virtual Boolean ShouldSerializeTextMarginLeftRight()
        {
            return spacingX != 0;
        }

        #endregion


        /// <summary>
        /// Simulates a full press on the calling thread. It arms the button and raises Pressed,
        /// blocks for pressedTimeout milliseconds, then raises Click. Unlike a real release, it
        /// does not vibrate, play the sound or check the pointer position. A disabled button does
        /// nothing. Thread.Sleep treats -1 as an infinite wait and throws
        /// ArgumentOutOfRangeException for other negative values.
        /// </summary>
        public void PerformClick(int pressedTimeout)
        {
            if(Enabled)
            {
                OnMouseDownSimulate();
                System.Threading.Thread.Sleep(pressedTimeout);
                OnMouseUpSimulate();
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Only the left button starts a press. Other buttons return before base.OnMouseDown, so
        /// base handlers never see them.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;
            // Capture keeps mouse-up and mouse-move events coming to this control after the
            // pointer leaves it, which OnMouseUp needs to tell an inside release from an outside
            // one.
            Capture = true;
            isArmed = true;
            RaisePressed();
            isHighlighted = true;
            if (!PreventFocus)
                Focus();
            // The && binds tighter than ||, so a repaint happens when a pressed name is set and
            // the PNG library is on, or when a per-instance or static pressed surface exists. A
            // null name compares unequal to String.Empty, so here it counts as set.
            if ((ImageResxPressed != String.Empty || ImageFilePressed != String.Empty) && WinCESettings.UsePngLibrary
                || pressedIcon != null || staticImagePressed != null)
                RefreshControl(true);
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Same state changes as OnMouseDown without capture or a base call. It repaints only for a
        /// loaded pressed surface, not for PNG-library paths.
        /// </summary>
        protected void OnMouseDownSimulate()
        {
            isArmed = true;
            RaisePressed();
            isHighlighted = true;
            if (!PreventFocus)
                Focus();
            if (pressedIcon != null || staticImagePressed != null)
                RefreshControl(true);
        }

        /// <summary>
        /// Tracks whether a left-button drag is still over the button. SelectImage shows the
        /// pressed image only while both isArmed and isHighlighted are true, so dragging out shows
        /// the focused or normal image and dragging back in shows the pressed one again.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;
            Boolean wIsInside = IsPointInside(e.X, e.Y);
            // Only a transition across the edge continues, so base.OnMouseMove is called only when
            // the highlight changes.
            if (wIsInside == isHighlighted)
                return;
            isHighlighted = wIsInside;
            // Here a null name also counts as set. Unlike the press handlers, there is no
            // UsePngLibrary test and no check of pressedIcon.
            if (ImageResxPressed != String.Empty || ImageFilePressed != String.Empty || staticImagePressed != null)
            {
                InvalidateImageCache();
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;
            // Press state is cleared before the inside test, so the button returns to its resting
            // image even when the release is outside.
            Capture = false;
            isArmed = false;
            isHighlighted = false;
            if ((ImageResxPressed != String.Empty || ImageFilePressed != String.Empty) && WinCESettings.UsePngLibrary
                || pressedIcon != null || staticImagePressed != null)
                RefreshControl(true);

            // A release outside returns here, with no Click and no base.OnMouseUp.
            Boolean wIsInside = IsPointInside(e.X, e.Y);
            if (!wIsInside)
                return;
            ///they let go inside, so we trigger a click
            Vibrate();
            // Vibration and sound happen before base.OnMouseUp and the Click, so they come before
            // any click handler runs.
            PlaySound();
            base.OnMouseUp(e);
            // ShouldClick is raised only around this call. An exception from a click handler would
            // skip the reset below.
            ShouldClick = true;
            base.OnClick(System.EventArgs.Empty);
            ShouldClick = false;
        }

        /// <summary>
        /// Unlike OnMouseUp, this always raises Click, with no inside test, no base.OnMouseUp, no
        /// vibration and no sound.
        /// </summary>
        protected void OnMouseUpSimulate()
        {
            isArmed = false;
            isHighlighted = false;
            if (pressedIcon != null || staticImagePressed != null)
            {
                RefreshControl(true);
            }
            ShouldClick = true;
            base.OnClick(System.EventArgs.Empty);
            ShouldClick = false;
        }

        /// <summary>
        /// Drops the call unless ShouldClick is true.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (ShouldClick)
                base.OnClick(e);
        }

        /// <summary>
        /// The focused image differs from the normal one, so the cached image must be rebuilt when
        /// focus arrives.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            InvalidateImageCache();
            Invalidate();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Rebuilds the cache so the focused image is replaced by the normal one when focus leaves.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            InvalidateImageCache();
            Invalidate();
            base.OnLostFocus(e);
        }

        #endregion


        #region design time static properties

        /// <summary>
        /// Replaces one shared image used by every TImageButton. Returns false and does nothing
        /// when the name is unchanged. On any change the old surface is disposed first, so buttons
        /// drawing it must not keep a reference. A null or empty name only clears it. The file is
        /// not loaded in the designer; it is resolved against the folder of the executing assembly.
        /// </summary>
        internal static Boolean SetStaticImageFile(ref DrawableImage aStaticSurface, ref String aStaticFile, String aNewStaticFile)
        {
            // The comparison is by string value. Setting the same name returns false without
            // reloading, even after a failed load.
            if (aStaticFile != aNewStaticFile)
            {
                aStaticFile = aNewStaticFile;
                if (aStaticSurface != null)
                {
                    aStaticSurface.Dispose();
                    aStaticSurface = null;
                }
                if (aNewStaticFile == null || aNewStaticFile.Length == 0)
                    return true;
                // This static helper checks design time through LicenseManager.UsageMode. In the
                // designer only the name changes and no surface is loaded.
                if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
                {
                    String wDirectory = GetAppPath();
                    String wFullPath = wDirectory + "\\" + aNewStaticFile;
                    // A missing file is reported, but loading is still attempted. The FromFile
                    // failure then produces a second report and leaves the surface null.
                    if (!System.IO.File.Exists(wFullPath))
                    {
                        String wMessage = "Static Surface " + wFullPath + " not found ";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }
                    try
                    {
                        aStaticSurface = DrawableImage.FromFile(wFullPath);
                    }
                    catch (Exception)
                    {
                        String wMessage = "Unable to load" + wFullPath + " as a static surface";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }

                }
                // True means the name changed, not that an image was loaded.
                return true;
            }
            return false;
        }

        /// <summary>
        /// The assembly used is whatever StaticAssemblyForResources holds at the moment of the
        /// call.
        /// </summary>
        static Boolean SetStaticImageResource(ref DrawableImage aStaticSurface, ref String aStaticResx, String aNewStaticResx)
        {
            return SetStaticImageFromAssembly(StaticAssemblyForResources,ref aStaticSurface, ref aStaticResx, aNewStaticResx);
        }

        /// <summary>
        /// Same contract as SetStaticImageFile, except that the surface comes from an embedded
        /// resource of anAssemblyForLoad rather than from a file.
        /// </summary>
        internal static Boolean SetStaticImageFromAssembly(System.Reflection.Assembly anAssemblyForLoad,ref DrawableImage aStaticSurface, ref String aStaticResx, String aNewStaticResx)
        {
            if (aStaticResx != aNewStaticResx)
            {
                aStaticResx = aNewStaticResx;
                if (aStaticSurface != null)
                {
                    aStaticSurface.Dispose();
                    aStaticSurface = null;
                }
                if (aNewStaticResx == null || aNewStaticResx.Length == 0)
                    return true;
                if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
                {
                    // A null assembly is reported, and loading is still attempted inside the try
                    // block. A failure there is reported again and leaves the surface null.
                    if (anAssemblyForLoad == null)
                    {
                        String wMessage = "Please set TImageButton.StaticAssemblyForResources with an assembly containing the specified embedded resources";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }
                    try
                    {
                        aStaticSurface = DrawableImage.FromResource(anAssemblyForLoad, aNewStaticResx);
                    }
                    catch (Exception)
                    {
                        String wMessage = "Unable to load" + aNewStaticResx + " as a static surface";
                        ErrorReporter.Report(new ArgumentException(wMessage));
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        #region paint
        /// <summary>
        /// Chooses the surface by priority: disabled, then pressed, then focused, then normal. For
        /// example, a focused button held down with the pointer inside draws pressed; if the
        /// pointer is dragged outside, it draws focused. The GDI bitmap comes along with the
        /// surface and is normalImage for both the focused and the normal state.
        /// </summary>
        internal override void SelectImage(ref DrawableImage surface,ref Bitmap bGdiSurface)
        {
            //Si disabled
            if (Enabled == false)
            {
                CopySurfaceDisabled(ref surface,ref bGdiSurface);
                return;
            }
            //if mouse is down
            if (isArmed && isHighlighted)
            {
                CopySurfacePressed(ref surface, ref bGdiSurface);
                return;
            }
            //sinon
            if (Focused)
            {
                CopySurfaceFocused(ref surface,ref bGdiSurface);
                return;
            }
            CopySurfaceNormal(ref surface,ref bGdiSurface);
        }

        /// <summary>
        /// Path counterpart of SelectImage for the PNG-library mode, using the same priority. It
        /// returns the file name together with the size recorded when that file was set.
        /// </summary>
        internal override string SelectImagePath(out System.Drawing.Size aSize)
        {
            String wResult = String.Empty;
            //Si disabled
            if(Enabled==false)
            {
                GetDisabledPath(out wResult, out aSize);
                return wResult;
            }
            //if mouse is down
            if (isArmed && isHighlighted)
            {
                GetPressedPath(out wResult, out aSize);
                return wResult;
            }
            //sinon
            if (Focused)
            {
                GetFocusedPath(out wResult,out aSize);
                return wResult;
            }
            GetNormalPath(out wResult,out aSize);
            return wResult;
        }

        /// <summary>
        /// Fallback order is the per-instance disabled surface, then the static one, then the
        /// normal chain. With either disabled surface, the designer bitmap is disabledImage.
        /// </summary>
        void CopySurfaceDisabled(ref DrawableImage surface,ref Bitmap bGdiSurface)
        {
            if (disabledIcon != null)
            {
                surface = disabledIcon;
                bGdiSurface = disabledImage;
                return;
            }
            if (staticImageDisabled != null)
            {
                surface = staticImageDisabled;
                bGdiSurface = disabledImage;
                return;
            }
            CopySurfaceNormal(ref surface,ref bGdiSurface);
        }

        /// <summary>
        /// An empty disabledPath falls back to the normal path and normalSize, so a button with no
        /// disabled file draws its normal file while disabled.
        /// </summary>
        void GetDisabledPath(out String aFilePath,out System.Drawing.Size aSize)
        {
            if (disabledPath != null && disabledPath.Length > 0)
            {
                aFilePath = this.disabledPath;
                aSize = disabledSize;
                return;
            }
            aFilePath = this.normalPath;
            aSize = normalSize;
        }

        /// <summary>
        /// Focused surfaces use normalImage as their bitmap, since no separate focused designer
        /// bitmap is kept.
        /// </summary>
        void CopySurfaceFocused(ref DrawableImage surface,ref Bitmap bGdiSurface)
        {
            if (focusedIcon != null)
            {
                surface = focusedIcon;
                bGdiSurface = normalImage;
                return;
            }
            if (staticImageFocused != null)
            {
                surface = staticImageFocused;
                bGdiSurface = normalImage;
                return;
            }
            CopySurfaceNormal(ref surface,ref bGdiSurface);
        }

        /// <summary>
        /// An empty focusedPath falls back to the normal path and normalSize.
        /// </summary>
        void GetFocusedPath(out String aFilePath, out System.Drawing.Size aSize)
        {
            if (focusedPath != null && focusedPath.Length > 0)
            {
                aFilePath = this.focusedPath;
                aSize = focusedSize;
                return;
            }
            aFilePath = this.normalPath;
            aSize = normalSize;
        }

        /// <summary>
        /// The per-instance pressed surface wins over the static one. With neither set, the normal
        /// chain is used and the bitmap becomes normalImage.
        /// </summary>
        void CopySurfacePressed(ref DrawableImage surface,ref Bitmap bGdiSurface)
        {
            if (pressedIcon != null)
            {
                surface = pressedIcon;
                bGdiSurface = pressedImage;
                return;
            }
            if (staticImagePressed != null)
            {
                surface = staticImagePressed;
                bGdiSurface = pressedImage;
                return;
            }
            CopySurfaceNormal(ref surface,ref bGdiSurface);
        }

        /// <summary>
        /// An empty pressedPath falls back to the normal path and normalSize.
        /// </summary>
        void GetPressedPath(out String aFilePath, out System.Drawing.Size aSize)
        {
            if (pressedPath != null && pressedPath.Length > 0)
            {
                aFilePath = this.pressedPath;
                aSize = pressedSize;
                return;
            }
            aFilePath = this.normalPath;
            aSize = normalSize;
        }

        /// <summary>
        /// With no baseIcon, the static normal surface is used even when it is null. In that case
        /// the caller receives a null surface.
        /// </summary>
        void CopySurfaceNormal(ref DrawableImage surface,ref Bitmap bGdiSurface)
        {
            if (baseIcon != null)
            {
                surface = baseIcon;
                bGdiSurface = normalImage;
                return;
            }
            surface = staticImageNormal;
            bGdiSurface = normalImage;
        }

        /// <summary>
        /// Only null maps to an empty path and Size.Empty. An empty normalPath is returned as it
        /// is, together with normalSize.
        /// </summary>
        void GetNormalPath(out String aFilePath,out System.Drawing.Size aSize)
        {
            if (normalPath != null)
            {
                aFilePath = this.normalPath;
                aSize = normalSize;
                return;
            }
            aFilePath = String.Empty;
            aSize = Size.Empty;
        }

        /// <summary>
        /// Draws only the class-wide static icon. When none is set, nothing is drawn.
        /// </summary>
        protected override void DrawIconStaticCF(Graphics gr, Point aLocation)
        {
            if (staticImageIcon != null)
            {
                // With aLocation (10, 10), offset (2, 2) and scaleFactor 2, wX and wY are both 14.
                // A 16x16 icon then gives 46 for the third and fourth Rectangle arguments.
                int wX = aLocation.X + (int)(iconOffset.X * scaleFactor.Width);
                int wY = aLocation.Y + (int)(iconOffset.Y * scaleFactor.Height);
                // Draw takes the right and bottom edges in Width and Height, so the position is
                // added to them: at offset (2, 2), scale 1 and a 16x16 icon the target runs from
                // (2, 2) to (18, 18). The offset is scaled by scaleFactor so it follows the DPI.
                Rectangle wTargetRectangle = new Rectangle(wX, wY, (int)(staticImageIcon.GetSize().Width * scaleFactor.Width) + wX, (int)(staticImageIcon.GetSize().Height * scaleFactor.Height) + wY);
                staticImageIcon.Draw(gr, wTargetRectangle);
            }
        }
        #endregion
    }
}
