/*
 * Turns camera frames into a bindable image and flags lost video. GetImage marks the status OK,
 * starts the 2-second watchdog if it is idle and, on the UI thread, optionally draws centre lines,
 * converts the frame and records the first and last frames. The watchdog switches to NoVideo and
 * an error picture once frames stop.
 */
using System;
using System.Timers;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Windows;
using System.IO;

namespace Peripherals.Stages.Models
{
	public class VideoModel : PeripheralsBaseModel
	{
		/// <summary>
		/// Ticks every 2000 ms, so a stall is caught 2 to 4 s after the last frame: a frame 0.5 s
		/// after the timer starts is seen as 1.5 s old at the 2 s tick and caught at the 4 s tick,
		/// 3.5 s later.
		/// </summary>
		private readonly Timer _timerVideo = new Timer(2000);
		private DateTime _dtLastImage;
		private BitmapImage _imgError = new BitmapImage(new Uri("pack://application:,,,/PeripheralsTool;component/Images/disconnected.png"));
		private BitmapImage _imgLoading = new BitmapImage(new Uri("pack://application:,,,/PeripheralsTool;component/Images/Loading_icon.gif"));
		private BitmapImage _image;
		public bool Maximized { get; set; }
		private bool _showGrid = true;
		public bool ShowGrid
		{
			get { return this._showGrid; }
			set { SetField(ref _showGrid, value); }
		}
		public BitmapImage Image
		{
			get { return this._image; }
			set { SetField(ref _image, value); }
		}

		public Bitmap FirstImage { get; set; }
		public Bitmap LastImage { get; set; }

		public VideoModel()
		{
			this._timerVideo.Elapsed += TimerVideo_Elapsed;
		}

		private void TimerVideo_Elapsed(object sender, ElapsedEventArgs e)
		{
			var passed = (DateTime.Now - this._dtLastImage).TotalSeconds;
			if (passed > 2)
			{
				this._timerVideo.Stop();
				this.StatusCode = PeripheralStatusCode.NoVideo;
				this.SetImageError();
			}
		}

		public void GetImage(Bitmap image)
		{
			if (!this._timerVideo.Enabled)
				this._timerVideo.Start();
			this._dtLastImage = DateTime.Now;

			this.StatusCode = PeripheralStatusCode.OK;

			Application.Current.Dispatcher.Invoke(() => {
				var middleVertHeight = image.Height / 2;
				var middleHoriWidth = image.Width / 2;

				// Lines are drawn into the caller's bitmap itself, so FirstImage and LastImage
				// keep them too; for a 640×480 frame they cross at (320, 240).
				if (this.ShowGrid && this.Maximized)
				{
					Graphics graphLeft = Graphics.FromImage(image);
					graphLeft.DrawLine(new Pen(System.Drawing.Color.Red, 1), new PointF(0, middleVertHeight), new PointF(image.Width, middleVertHeight));
					graphLeft.DrawLine(new Pen(System.Drawing.Color.Red, 1), new PointF(middleHoriWidth, 0), new PointF(middleHoriWidth, image.Height));
				}
				this.Image = BitmapToImageSource(image);
				if (this.FirstImage == null)
					this.FirstImage = image;
				this.LastImage = image;
			});
		}

		private BitmapImage BitmapToImageSource(Bitmap bitmap)
		{
			MemoryStream ms = new MemoryStream();
			bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
			// Rewinds so BitmapImage reads from the start; OnLoad decodes the whole stream during
			// EndInit.
			ms.Position = 0;
			var bitmapImage = new BitmapImage();
			bitmapImage.BeginInit();
			bitmapImage.StreamSource = ms;
			bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
			bitmapImage.EndInit();
			return bitmapImage;
		}

		public void SetImageError()
		{
			this.Image = this._imgError;
		}

		public void SetImageLoading()
		{
			this.Image = this._imgLoading;
		}
	}
}
