/*
 * Draws plate readings and a stack of scale markers over an Image control by hooking its Paint
 * event. Setting Image moves the Paint subscription from the old image to the new one. Assigning a
 * different list reference to Plates or MatrixScales repaints the current image. Plates are drawn
 * at the top right, each as a translucent bar partly filled by its estimate. One small box per
 * scale is drawn stacked upward from the bottom right. Dispose detaches from the image and
 * releases the font and brushes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Verify;
using Image = Dalledor.Imaging.Image;

namespace Recar2.Algorithms
{
	public class ConvenientImageVideoDisplayController : IDisposable
	{
		#region Constants and fields

		private readonly Font _fontPlate = new Font(FontFamily.GenericMonospace, 16, FontStyle.Bold);
		private readonly Brush _brushPlate = new SolidBrush(Color.FromArgb(180, Color.AliceBlue));
		private readonly Brush _brushEstimate = new SolidBrush(Color.FromArgb(100, Color.Green));
		private Image _image;
		private IReadOnlyList<Scale> _matrixScales;
		private IReadOnlyList<Plate> _plates;

		#endregion
		#region Properties
		
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Verify.State has got ThrowIf method.")]
		public Image Image
		{
			get
			{
				return _image;
			}
			set
			{
				// Unhooking the old image first stops a replaced image from still drawing this
				// overlay. A null value leaves no image attached.
				State.IsNotDisposed(this, IsDisposed);

				if (_image != null)
				{
					_image.Paint -= OnImagePaint;
				}

				_image = value;

				if (_image != null)
				{
					_image.Paint += OnImagePaint;
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Verify.State has got ThrowIf method.")]
		public IReadOnlyList<Scale> MatrixScales
		{
			get
			{
				return _matrixScales;
			}
			set
			{
				State.IsNotDisposed(this, IsDisposed);
				// Compares references only, so changing items inside the same list does not
				// trigger a repaint.
				if (_matrixScales != value)
				{
					_matrixScales = value;
					if (_image != null && !_image.IsDisposed)
					{
						_image.Invalidate();
					}
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Verify.State has got ThrowIf method.")]
		public IReadOnlyList<Plate> Plates
		{
			get
			{
				return _plates;
			}
			set
			{
				State.IsNotDisposed(this, IsDisposed);
				if (_plates != value)
				{
					_plates = value;
					if (Image != null && !Image.IsDisposed)
					{
						Image.Invalidate();
					}
				}
			}
		}

		#endregion
		#region Constructor and destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public ConvenientImageVideoDisplayController()
		{

		}

		~ConvenientImageVideoDisplayController()
		{
			Dispose(false);
		}

		#endregion
		#region IDisposable Members

		public bool IsDisposed
		{
			get;
			private set;
		}

		/// <summary>
		/// The flag makes repeated calls do nothing. The finalizer path never sets it.
		/// </summary>
		public void Dispose()
		{
			if (!IsDisposed)
			{
				GC.SuppressFinalize(this);
				Dispose(true);
				IsDisposed = true;
			}
		}

		/// <summary>
		/// The font, the brushes and the Paint handler are released only when disposing is true;
		/// the finalizer releases nothing here.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unassign image
				if (_image != null)
				{
					_image.Paint -= OnImagePaint;
				}

				_fontPlate.Dispose();
				_brushPlate.Dispose();
				_brushEstimate.Dispose();
			}
		}

		#endregion
		#region Methods

		protected void OnImagePaint(object sender, PaintEventArgs args)
		{
			RenderPlates(args);
			RenderMatrixCount(args);
		}

		protected virtual void RenderPlates(PaintEventArgs args)
		{
			if (Plates == null || Plates.Count == 0)
				return;

			var dpiConverter = DpiConverter.DefaultToCurrent;

			// Sizes are given for 96 DPI and then rescaled. At 96 DPI each bar is 130x26, its left
			// edge 140 pixels from the image's right edge. The first bar is at y 10 and each next
			// bar 28 lower, leaving a 2-pixel gap.
			var xPos = Image.Width - dpiConverter.RescaleX(140);
			var width = dpiConverter.RescaleX(130);
			var height = dpiConverter.RescaleY(26);
			var yPos = dpiConverter.RescaleY(10);
			var shift = dpiConverter.RescaleY(28);

			// Draw estimate
			foreach (var plate in Plates)
			{
				var rect = new Rectangle(xPos, yPos, width, height);
				// An estimate of 0.5 fills 65 of 130 pixels; the cast truncates.
				var estimatedWidth = (int)(plate.Estimate * width);
				var estimateRect = new Rectangle(xPos, yPos, estimatedWidth, height);
				args.Graphics.FillRectangle(_brushPlate, rect);
				args.Graphics.FillRectangle(_brushEstimate, estimateRect);
				TextRenderer.DrawText(args.Graphics, plate.Number, _fontPlate, rect,
					Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
				yPos += shift;
			}
		}

		private void RenderMatrixCount(PaintEventArgs args)
		{
			if (MatrixScales == null || MatrixScales.Count == 0)
				return;

			var scaleX = args.Graphics.DpiX / 96;
			var scaleY = args.Graphics.DpiY / 96;
			var offset = (int)(5 * scaleX);
			var height = (int)(20 * scaleY);
			var width = (int)(25 * scaleX);

			int index = 0;
			foreach (var scale in _matrixScales)
			{
				// Default scales are translucent green. For the others, with i the index, alpha is
				// 150+10i and red is 200+10i, both capped at 255, green is 100-15i, floored at 0,
				// and blue is 0. So later boxes turn more opaque and redder.
				using (var brush = new SolidBrush(
					scale.IsDefault ? 
						Color.FromArgb(150, 0, 180, 0) :
						Color.FromArgb(
							Math.Min(255, 150 + 10 * index),
							Math.Min(255, 200 + 10 * index),
							Math.Max(0, 100 - 15 * index),
							0)))
				{
					// At 96 DPI the offset is 5 and the height is 20. Index 0 therefore has its
					// top 27 pixels above the bottom edge, and each next box sits 22 pixels
					// higher.
					var offsetY = _image.ClientSize.Height - offset - (index + 1)*(height + 2);
					var bounds = new Rectangle(_image.ClientSize.Width - offset - width, offsetY, width, height);
					args.Graphics.FillRectangle(brush, bounds);
				}
				index++;
			}
		}

		#endregion
	}
}
