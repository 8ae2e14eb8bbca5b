/*
 * Shows a single image on a TButtonBase-derived control. The image is loaded into the base icon
 * from a file under the application directory, from an embedded resource, or from a byte array.
 * ImageFile and ImageResx exclude each other: setting one empties the other's name, and setting an
 * empty value disposes the loaded image. At design time nothing is loaded and a separate cached
 * bitmap stands in for the image. The setters report load failures through ErrorReporter instead
 * of throwing. The ShouldSerialize methods keep defaults and obsolete aliases out of
 * designer-generated code.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;
using EvreRex.TransparentControls;
using EvreRex.Common;
using EvreRex.Common.Environment;

namespace EvreRex.TransparentControls
{
	public class TPictureBox : TButtonBase
	{

		public TPictureBox()
		{

			this.Text = String.Empty;
		}

		#region img alignment

		/// <summary>
		/// The alignment is stored in the base control through GetAlignment and SetAlignment.
		/// TopLeft is the default, so that value is never serialized.
		/// </summary>
		public Alignment ImageAlignment
		{
			get
			{

				return GetAlignment();

			}

			set
			{
				SetAlignment(value);

			}


		}

		protected virtual bool ShouldSerializeImageAlignment()
		{
			return !(ImageAlignment == Alignment.TopLeft);
		}

		public void ResetImageAlignment()
		{

			ImageAlignment = Alignment.TopLeft;
		}



		#endregion


		#region Image File support

		public string ImageFile
		{

			get
			{
				return normalPath;
			}

			set
			{

				normalResourceName = String.Empty; // If we want work with image path, we MUST ALWAYS INVALIDATE THE IMAGE STREAM


				normalPath = value;

				// An empty or null path disposes the current image, if one is loaded, and returns.
				if (value == null || value.Length == 0)
				{
					// Disposes the loaded image and forgets it.
					if (GetBaseIcon() != null)
					{
						GetBaseIcon().Dispose();
						SetBaseIcon(null);
					}
					return;
				}

				// At design time only the path is stored and no file is read.
				if ((normalPath != null) && (!IsDesignMode))
				{

					String strPath = GetAppPath();

					// Joins the name to the application directory with a backslash. For example, a
					// directory AppDir and the value img\a.png give AppDir\img\a.png.
					String fpWithPath = strPath + "\\" + value;

					if (!System.IO.File.Exists(fpWithPath))
					{

						string strError = "Image file: " + fpWithPath + " does not exist!";

						ErrorReporter.Report(new System.ArgumentException(strError));

					}

					else
					{

						// Without the png library, only .png files are decoded, and any decoding
						// error is reported as a lack of transparency. With the library, only the
						// image size is recorded here and no icon is set.
						if (!WinCESettings.UsePngLibrary)
						{

							try
							{
								if (System.IO.Path.GetExtension(fpWithPath).ToLower() != ".png")
								{

									string strError = "Image file: " + fpWithPath + " does not has '.png' extension.";

									ErrorReporter.Report(new System.ArgumentException(strError));
								}

								else // Proceed as usual.
								{

									SetBaseIcon(DrawableImage.FromFile(fpWithPath));

								}

							}

							catch (Exception)
							{

								string strError = "Image file: " + fpWithPath + " does not contain transparency.";

								ErrorReporter.Report(new System.ArgumentException(strError));

							}

						} // if not using png library

						else
						{
							normalSize = TButtonBase.GetImageSize(fpWithPath);

						}


					} // else

				} // if ... != null

			} // set whole block


		} // ImageFile


		protected virtual bool ShouldSerializeImageFile()


		{

			return ((normalPath != null) && !String.Empty.Equals(normalPath));

		}


		/// <summary>
		/// Renamed to ImageFile
		/// </summary>

		[Obsolete("Please use ImageFile property.")]
		public string RelativeImageFilePath
		{
			get
			{
				return ImageFile;
			}

			set
			{

				// A null value is ignored, and an empty one clears the image through ImageFile. An
				// unchanged value is skipped, and a name without a .png extension is reported and
				// not stored.
				if (value != null)
				{
					if (value == string.Empty)
					{
						ImageFile = value;
						return;

					}

					// Else do the work ...
					if (value != ImageFile)
					{

						if (System.IO.Path.GetExtension(value).ToLower() != ".png")
						{

							string strErr = "Property RelativeImageFilePath: " + value + " does not have '.png' extension.";

							ErrorReporter.Report(new System.ArgumentException(strErr));
							return;

						}


						// Else - continue ...


						ImageFile = value;


					}


				}// If value != null



			}
		} // Methods


		protected virtual bool ShouldSerializeRelativeImageFilePath()
		{
			// The alias is never serialized, so the designer writes only ImageFile.
			return false;
		}

		#endregion



		#region Image Resource support


		public string ImageResx
		{

			get
			{
				return normalResourceName;
			}

			set
			{


				// Clearing the path makes the resource the only image source.
				normalPath = String.Empty;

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

				if (!IsDesignMode)
				{
					if (value != null)
					{
						try
						{

							// The check runs on the resource name. For example, logo.PNG passes
							// because the extension is lowercased.
							if (System.IO.Path.GetExtension(normalResourceName).ToLower() != ".png")
							{
								string strErr = "Property ImageResx: " + normalResourceName + " does not have '.png' extension.";

								ErrorReporter.Report(new System.ArgumentException(strErr));

								return;

							}


							// Looks the resource up in the assembly of the code that set the
							// property.
							Assembly asm = Assembly.GetCallingAssembly();

							SetBaseIcon(DrawableImage.FromResource(asm, normalResourceName));

							

						}

						catch (Exception)
						{

							string strErr = "Property ImageResx '" + normalResourceName + "' is in valid or does not provide transparency.";

							ErrorReporter.Report(new System.ArgumentException(strErr));
						}

					}
				}


			}

		}

		protected virtual bool ShouldSerializeImageResx()
		{
			return ((normalResourceName != null) && !String.Empty.Equals(normalResourceName));
		}

		public void LoadImageResxFromAssembly(Assembly anAssembly, string aResourceName)
		{
			LoadImageResxFromAssembly(anAssembly, aResourceName, true);
		}

		public void LoadImageResxFromAssembly(Assembly anAssembly, string aResourceName, bool aRepaintRequired)
		{

			// The message is built before loading, and anAssembly must not be null because its
			// name is read here.
			string strErrorMessage = "Invalid or transparency image with name: " + aResourceName + " in assembly '" + anAssembly.GetName().Name + "'";


			TButtonBase.LoadIconLayer(ref baseIcon, anAssembly, aResourceName, strErrorMessage);


			// Making the repaint optional lets several loads share a single refresh.
			if (aRepaintRequired) RefreshControl(true);

		}


		[Obsolete("Please use ImageResx property.")]
		public string TransparentImageResourceName
		{
			get
			{
				return normalResourceName;
			}

			set
			{

				// Unlike ImageResx, this keeps normalPath and does no empty-name or extension
				// check. A null name is only stored.
				normalResourceName = value;

				if (!IsDesignMode)
				{
					if (value != null)
					{
						try
						{
							Assembly asm = Assembly.GetCallingAssembly();

							SetBaseIcon(DrawableImage.FromResource(asm, normalResourceName));

						}

						catch (Exception)
						{

							string strErr = "Resource with name '" + normalResourceName + "' is in valid or does not provide transparency.";

							ErrorReporter.Report(new System.ArgumentException( strErr));
						}

					}
				}


			}

		}


		protected virtual bool ShouldSerializeTransparentImageResourceName()
		{
			return false;
		}



		#endregion


		#region Image Stream support


		public Size LoadedImageSize
		{

			get
			{

				// Returns a zero size while no image is loaded.
				if (GetBaseIcon() == null)
				{
					return new Size(0, 0);
				}


				return GetBaseIcon().GetSize();
			}
		}

		
		#endregion


		#region Design-time Only support

		/// <summary>
		/// Both design-time properties read and write the same cached bitmap. This setter ignores
		/// null.
		/// </summary>
		public Bitmap ImageInDesignTime
		{
			get
			{

				return GetCachedImage();




			}

			set
			{


				if (value != null)
					ImageInDesignTimeOnly = value;

			} // set

		}

		protected virtual bool ShouldSerializeImageInDesignTime()
		{
			return false;
		}



		public Bitmap ImageInDesignTimeOnly
		{

			get
			{

				return GetCachedImage();


			}

			set
			{

				// The previous bitmap is disposed before it is replaced. Invalidation happens only
				// in design mode.
				if (GetCachedImage() != null)
				{
					GetCachedImage().Dispose();
					SetCachedImage(null);
				}

				SetCachedImage(value);

				if (!IsDesignMode) return;

				Invalidate();


			}


		}

		protected virtual bool ShouldSerializeImageInDesignTimeOnly()
		{
			return (GetCachedImage() != null);
		}


		#endregion


		#region Other Methods ...

		public void LoadImageFromArray(byte[] aData)
		{

			// Null data is ignored, and design mode skips loading.
			if (aData == null) return;

			if (!IsDesignMode)
			{
				try
				{

					SetBaseIcon(DrawableImage.FromBytes(aData));


				}

				catch (Exception e)
				{
					// The report names the control and the exception message.
					string strError = "Invalid image for control dynamically loaded from bytes: " + this.Name + ". Exception occured: " + e.Message;

					ErrorReporter.Report(new System.ArgumentException(strError));

				}

			}


		}

		#endregion


		#region Event Handlers

		/// <summary>
		/// These overrides only pass each event to the base.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{


			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{

			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{


			base.OnMouseUp(e);
		}
		#endregion  // Event Handlers


	} // .NET class 


}
