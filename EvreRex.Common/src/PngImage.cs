using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using EvreRex.Common.Environment;

namespace EvreRex.Common {
  /// <summary>
  /// This class encapsulates an image which can be transparent. If the PNG library setting is enabled,
  /// the image is drawn through the native PngNative library. Otherwise, it is drawn in managed code.
  /// </summary>
  public class PngImage : System.ComponentModel.Component, INotifyPropertyChanged {
    /// <summary>
    /// Backing delegate for PropertyChanged. The explicit add/remove accessors combine handlers
    /// into it, and OnPropertyChanged invokes it.
    /// </summary>
    private PropertyChangedEventHandler m_Handler;
    private DrawableBitmap m_Bitmap;
    private string m_ImageFromFile;
    private string m_ImageFromResx;
    private Bitmap m_ImageInDesignerOnly;
    private MemoryTexture m_PngTexture;
    private string m_Name;
    private bool m_UseColorKey;
    private bool m_bDisposed;

    /// <summary>
    /// The native entry points receive only the destination DC and top-left corner. No width or
    /// height is passed, so the native path cannot scale to the destination rectangle.
    /// </summary>
    [DllImport("PNGNative.dll", EntryPoint = "NativeDrawPngFromFile", SetLastError = true)]
    static extern int NativeDrawPngFromFile(IntPtr wszFileName, IntPtr hDestDc, int nXDest, int nYDest);

    [DllImport("PNGNative.dll", EntryPoint = "DrawPNG", SetLastError = true)]
    static extern int DrawPNG(IntPtr lpszFileName, IntPtr hDestDc, int nXDest, int nYDest);

    [DllImport("PNGNative.dll", EntryPoint = "NativeDrawPngFromBuffer", SetLastError = true)]   
    static extern int NativeDrawPngFromBuffer(IntPtr pData, int nDataLen, IntPtr hDestDc, int nXDest, int nYDest);

    public PngImage() {
      this.m_bDisposed = false;
      this.m_UseColorKey = false;
    }

    /// <summary>
    /// This event is raised when a class property has been changed. Required because the class
    /// implements INotifyPropertyChanged
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
      add {
        this.m_Handler += value;
      }
      remove {
        this.m_Handler -= value;
      }
    }

    /// <summary>
    /// This is the method in which you raise the PropertyChanged event. Since you cannot explictly
    /// raise an event outside of the delcaring class, you must implement this protected method so that
    /// derived classes may raise the event. 
    /// </summary>
    /// <param name="e">The property change event arguments.</param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
      if (this.m_Handler != null) {
        this.m_Handler(this, e);
      }
    }

    /// <summary>
    /// A flag indicating whether the bitmap should use its colour key property
    /// </summary>
    public bool UseColorKey {
      get {
        return m_UseColorKey;
      }
      set {
        // The event is raised only on an actual change, so assigning the current value is silent.
        if (this.m_UseColorKey != value) {
          this.m_UseColorKey = value;
          OnPropertyChanged(new PropertyChangedEventArgs("UseColorKey"));
        }
      }
    }

    /// <summary>
    /// Designer serialization writes the value only when true. ResetUseColorKey restores false,
    /// which is the constructor default.
    /// </summary>
    protected virtual bool ShouldSerializeUseColorKey() {
      return this.UseColorKey;
    }

    protected virtual void ResetUseColorKey() {
      this.UseColorKey = false;
    }

    /// <summary>
    /// By setting the ImageFromFile property, you indicate to the control that it should draw its content
    /// using a image from a file. The path is relative to the application directory. 
    /// </summary>
    public virtual string ImageFromFile {
      get {
        return this.m_ImageFromFile;
      }
      set {
        this.m_ImageFromFile = value;
        // File and resource sources are mutually exclusive, and the last one set wins. The other
        // is cleared to an empty string, so its ShouldSerialize method returns false.
        this.m_ImageFromResx = string.Empty;
        // A null or empty name, or design mode, only stores the value and loads nothing.
        if (this.m_ImageFromFile != null && this.m_ImageFromFile != string.Empty && !this.IsDesignMode) {
          // The name is always taken relative to the application directory and joined with a
          // backslash. For example, "img\a.png" becomes GetAppPath() + "\img\a.png".
          string strFileName = EnvironmentInformation.GetAppPath() + @"\" + value;
          // On a missing file the name stays stored and any earlier bitmap is kept. Draw checks
          // File.Exists again before using the native path.
          if (File.Exists(strFileName) == false) {
            MessageBox.Show("File could not be found: " + this.m_ImageFromFile + ". Relative file paths are located in the directory path->bin->release.", "PngImage", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            return;
          }

          // With the PNG library enabled nothing is loaded here; Draw reads the file through
          // DrawPNG on every call.
          if (WinCESettings.UsePngLibrary == false) {
            try {
              // ToLower makes the check case-insensitive, so ".PNG" is accepted.
              string ext = Path.GetExtension(strFileName).ToLower();
              if (ext != ".png") {
                MessageBox.Show("File " + this.m_ImageFromFile + " is not an instance of .png. Currently only this format is supported", "PngImage", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
              }

              // The Bitmap setter disposes the bitmap being replaced.
              this.Bitmap = new DrawableBitmap(strFileName);
            } catch (System.Exception) {
              MessageBox.Show("File could not be read: " + this.m_ImageFromFile + " because file is not in a valid format", "PngImage", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
          }
        }
      }
    }

    protected virtual bool ShouldSerializeImageFromFile() {
      return (ImageFromFile != null && !string.Empty.Equals(ImageFromFile));
    }

    /// <summary>
    /// By setting the ImageFromResx property, you indicate to the control that it should draw its content
    /// using a image from a resource (Resx) file. The format is @"Project.Folder.ImageName.png". The build action
    /// of the image must be "Embedded Resource"
    /// </summary>
    public virtual string ImageFromResx {
      get {
        return this.m_ImageFromResx;
      }
      set {
        this.m_ImageFromResx = value;
        this.m_ImageFromFile = string.Empty;
        if (IsDesignMode == false && value != null) {
          if (WinCESettings.UsePngLibrary == false) {
            try {
              string ext = Path.GetExtension(this.m_ImageFromResx).ToLower();
              if (ext != ".png") {
                MessageBox.Show("File " + this.m_ImageFromResx + " is not a valid .png extension", "PngImage", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
              }

              // The resource is looked up in the assembly whose code called this setter, so the
              // image must be embedded there rather than in this library.
              Assembly callingAssembly = Assembly.GetCallingAssembly();
              this.Bitmap = new DrawableBitmap(callingAssembly, GetRealResourceName(callingAssembly, m_ImageFromResx));
            } 
            catch (System.Exception) {
              MessageBox.Show("In method PngImage(), image stream is not in expected .png format. File: " + this.m_ImageFromResx + " is not a valid .png", 
                  "PngImage", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
          } else {
            //Using PNG library
            Assembly callingAssembly = Assembly.GetCallingAssembly();
                        
            // A missing resource and a stream that is not a MemoryStream both give null here and
            // show the same warning.
            System.IO.MemoryStream stream = callingAssembly.GetManifestResourceStream(GetRealResourceName(callingAssembly, ImageFromResx)) as System.IO.MemoryStream;
            if (stream == null) {
              MessageBox.Show("In method PngImage(), image stream is not in expected .png format. File: " + this.m_ImageFromResx + " is not a valid .png",
                  "PngImage", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
              return;
            }
            if (this.m_PngTexture != null) {
              this.m_PngTexture.Dispose();
            }
            this.m_PngTexture = new MemoryTexture(stream.GetBuffer());
          }
        }
      }
    }

    /// <summary>
    /// Compares the input string to the resource names and returns the real resx name (which is prefixed with application, dll or assembly name) if found
    /// </summary>
    internal static string GetRealResourceName(Assembly assembly, string strPartialImageName) {
      // Names are checked in the order GetManifestResourceNames returns them. An exact match wins
      // only if no earlier name contains the input. For example, "Images.Logo.png" resolves to
      // "App.Images.Logo.png". The comparison is case-sensitive, and an unmatched name is returned
      // unchanged so the later load fails on it.
      foreach (string name in assembly.GetManifestResourceNames()) {
        if (name.Equals(strPartialImageName)) {
          return strPartialImageName;
        }
        if (name.IndexOf(strPartialImageName) > -1) {
          return name;
        }        
      }
      return strPartialImageName;
    }

    protected virtual bool ShouldSerializeImageFromResx() {
      return (this.m_ImageFromResx != null && !string.Empty.Equals(this.m_ImageFromResx));
    }

    /// <summary>
    /// By setting the ImageInDesignerOnly property, you indicate to the control that it should draw its content
    /// using this image. This image is only used within the designer.
    /// </summary>
    public virtual Bitmap ImageInDesignerOnly {
      get {
        return this.m_ImageInDesignerOnly;
      }
      set {
        // The previous designer image is disposed before the new one is stored, and the change
        // event is raised on every assignment.
        if (this.m_ImageInDesignerOnly != null) {
          this.m_ImageInDesignerOnly.Dispose();
          this.m_ImageInDesignerOnly = null;
        }

        this.m_ImageInDesignerOnly = value;
        OnPropertyChanged(new PropertyChangedEventArgs("ImageInDesignerOnly"));
      }
    }

    protected virtual bool ShouldSerializeImageInDesignerOnly() {
      return this.m_ImageInDesignerOnly != null;
    }

    /// <summary>
    /// The width and the height of the current image.
    /// </summary>
    public System.Drawing.Size Size {
      get {
        // With the PNG library enabled the setters never fill Bitmap, so this reports 0 x 0 unless
        // one of the LoadImageFrom methods was used.
        if (IsDesignMode && ImageInDesignerOnly != null) {
          return this.ImageInDesignerOnly.Size;
        } else if (this.Bitmap != null) {
          return this.Bitmap.GetSize();
        }
        return new System.Drawing.Size(0, 0);
      }
    }

    /// <summary>
    /// The Name of the image for debugging purposes. Required so that PngImage can be 
    /// used in a PngImageCollection.
    /// </summary>
    public string Name {
      get {
        return this.m_Name;
      }
      set {
        this.m_Name = value;
      }
    }

    protected virtual bool ShouldSerializeName() {
      return (this.m_Name != null && !string.Empty.Equals(this.m_Name));
    }

    /// <summary>
    /// An empty name counts as unset for ShouldSerializeName.
    /// </summary>
    protected virtual void ResetName() {
      this.m_Name = string.Empty;
    }
    
    /// <summary>
    /// Disposes of the current instance of PngImage
    /// </summary>
    /// <param name="disposing">Whether to dispose of managed or unmanaged resources</param>
    protected override void Dispose(bool disposing) {
      // The flag makes repeated Dispose calls no-ops. base.Dispose runs first, so the component
      // leaves its container and Disposed handlers run while the images are still alive.
      if (this.m_bDisposed == false) {
        base.Dispose(disposing);
        
        if (disposing) {
          if (this.Bitmap != null) {
            this.Bitmap.Dispose();
            this.Bitmap = null;
          }
                  
          // Managed Resources
          if (this.m_ImageInDesignerOnly != null) {
            m_ImageInDesignerOnly.Dispose();
            this.m_ImageInDesignerOnly = null;
          }

          if (this.m_PngTexture != null) {
            m_PngTexture.Dispose();
            this.m_PngTexture = null;
          }
        }
        this.m_bDisposed = true;
      }
    }

    /// <summary>
    /// A flag indicating whether the application is running a designer interface
    /// </summary>
    protected bool IsDesignMode {
      get {
        return this.DesignMode;
      }
    }

    private Size GetImageSize(string imageFromFile) {
      string strFileName = imageFromFile;
      if (File.Exists(strFileName) == false) {
        strFileName = Path.Combine(EnvironmentInformation.GetAppPath(), imageFromFile);
      }
      if (File.Exists(strFileName) == false) {
        return System.Drawing.Size.Empty;
      }
      using (System.Drawing.Bitmap bmpTemp = new System.Drawing.Bitmap(strFileName)) {
        return new System.Drawing.Size(bmpTemp.Width, bmpTemp.Height);        
      }      
    }

    /// <summary>
    /// This instance owns the bitmap. Replacing it disposes the old one, and reassigning the same
    /// instance does nothing, so it is not disposed.
    /// </summary>
    private DrawableBitmap Bitmap {
      get {
        return this.m_Bitmap;
      }
      set {
        if (!object.ReferenceEquals(this.m_Bitmap, value)) {
          if (this.m_Bitmap != null) {
            this.m_Bitmap.Dispose();            
          }
          this.m_Bitmap = value;
        }
      }
    }

    /// <summary>
    /// Loads an image into the current instance of PngImage from a MemoryStream
    /// </summary>
    /// <param name="aStream">The MemoryStream with image information</param>
    public void LoadImageFromStream(System.IO.MemoryStream aStream) {
      // A null stream is ignored. In design mode nothing is loaded. On failure the previous bitmap
      // stays and a plain Exception is thrown with the inner message only.
      if (aStream == null) {
        return;
      }

      if (IsDesignMode == false) {
        try {
          this.Bitmap = new DrawableBitmap(aStream);
        } 
        catch (System.Exception e) {
          throw new System.Exception("Image stream passed in is not a valid .png file: " + e.Message);
        }
      }
    }

    /// <summary>
    /// Loads an image into the current instance of PngImage from an assembly resource
    /// </summary>
    /// <param name="anAssembly">The assembly containing the resource</param>
    /// <param name="aResourceName">The name of the embedded resource</param>
    public void LoadImageFromAssembly(System.Reflection.Assembly anAssembly, string aResourceName) {
      // A null assembly and a null or empty name are ignored. Unlike the ImageFromResx setter, the
      // name is used as given and is not resolved by partial match.
      if (anAssembly == null || aResourceName == null || aResourceName.Length == 0) {
        return;
      }

      if (IsDesignMode == false) {
        try {
          this.Bitmap = new DrawableBitmap(anAssembly, aResourceName);
        } 
        catch (System.Exception) {
          throw new System.Exception("Loaded resx (" + aResourceName + ") is not a valid image resource");
        }
      }
    }

    /// <summary>
    /// Loads an image into the current instance of PngImage from a prexisting stream of bytes
    /// </summary>
    /// <param name="aData">The byte array containing the image information</param>
    public void LoadImageFromArray(byte[] aData) {
      // A null array is ignored. Failures are rethrown as a plain Exception and the previous
      // bitmap is kept.
      if (aData == null) {
        return;
      }

      if (IsDesignMode == false) {
        try {
          this.Bitmap = new DrawableBitmap(aData);
        } 
        catch (System.Exception e) {
          throw new System.Exception("Array does not contain a valid .png source: " + e.Message);
        }
      }
    }

    /// <summary>
    /// Draws an image into the current graphics provided using the relevant settings
    /// </summary>
    /// <param name="aGr">The graphics class used to draw</param>
    /// <param name="aDestRect">The location of the drawn image</param>
    public void Draw(Graphics aGr, System.Drawing.Rectangle aDestRect) {
      if (aGr == null) {
        return;
      }

      // The designer image is scaled from its full size into aDestRect.
      if (IsDesignMode) {
        if (this.ImageInDesignerOnly == null) {
          return;
        }

        aGr.DrawImage(this.ImageInDesignerOnly, aDestRect, new System.Drawing.Rectangle(0, 0, this.ImageInDesignerOnly.Width, this.ImageInDesignerOnly.Height), GraphicsUnit.Pixel);
        return;
      }

      // The file takes precedence over the resource. Both native calls draw at aDestRect.X/Y only.
      // If the file is missing, the resource branch is also empty because the file setter cleared
      // it, so nothing is drawn.
      if (WinCESettings.UsePngLibrary) {        
        if (this.ImageFromFile != null && this.ImageFromFile != string.Empty && File.Exists(EnvironmentInformation.GetAppPath() + @"\" + this.m_ImageFromFile)) {
          DrawPngFromFilePath(aGr, EnvironmentInformation.GetAppPath() + @"\" + this.m_ImageFromFile, aDestRect);
          return;
        }
        // A resource name whose stream could not be loaded has no texture, so nothing is drawn.
        if (this.ImageFromResx != null && this.ImageFromResx != string.Empty && this.m_PngTexture != null) {
          // The HDC locks the Graphics until ReleaseHdc is called, so it is released in finally.
          IntPtr hDc = aGr.GetHdc();
          try {
            NativeDrawPngFromBuffer(this.m_PngTexture.GetBuffer(), this.m_PngTexture.GetBufferSize(), hDc, aDestRect.X, aDestRect.Y);
          } finally {
            aGr.ReleaseHdc(hDc);
          }
          return;
        }
      } else {
        if (this.Bitmap == null) {
          return;
        }
        // The Width and Height fields carry the right and bottom edges. For example, a destination
        // at (10, 20) sized 30 x 40 gives (10, 20, 40, 60).
        this.Bitmap.Draw(aGr, new System.Drawing.Rectangle(aDestRect.X, aDestRect.Y, aDestRect.Width + aDestRect.X, aDestRect.Height + aDestRect.Y));
      }
    }

    /// <summary>
    /// The BSTR and the HDC are released in finally even when the call throws. A missing native
    /// export is rethrown naming DrawPng, and a non-zero return code becomes an exception after the
    /// HDC is released.
    /// </summary>
    private void DrawPngFromFilePath(System.Drawing.Graphics gr, string sSourceFile, System.Drawing.Rectangle aDestRect) {
      IntPtr pStr = System.Runtime.InteropServices.Marshal.StringToBSTR(sSourceFile);
      IntPtr hDc = gr.GetHdc();
      int iCode = 0;
      try {
        iCode = DrawPNG(pStr, hDc, aDestRect.X, aDestRect.Y);
      } catch (MissingMethodException) {
        throw new MissingMethodException("Could not find method DrawPng in PngNative.dll");
      } finally {
        System.Runtime.InteropServices.Marshal.FreeBSTR(pStr);
        gr.ReleaseHdc(hDc);
      }
      if (iCode != 0)
        throw new Exception("EvreRex.Common.PngImage: Couldn't load png file. Code: " + iCode.ToString() + ". File: " + sSourceFile);
    }
  }
}
