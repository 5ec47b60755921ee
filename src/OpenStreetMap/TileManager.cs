using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Drawing;
using System.IO;
using System.Linq;

namespace OpenStreetMap
{
	/// <summary>
	/// Parse and upload all needed tiles for current coordinate range
	/// </summary>
	public class TileManager
	{
		/// <summary>
		/// Blank image that would be returned if tile can't be loaded
		/// </summary>
		private static Bitmap[] noWayTile;
		/// <summary>
		/// Tile size (X, Y)
		/// </summary>
		private static Size tileSize = new Size(256, 256);

		/// <summary>
		/// Builds the two shared placeholder tiles. Index 0 is the grey "Loading ..." image handed
		/// out while a tile is pending. Index 1 is the red "No Way!" image stored when a tile can't
		/// be downloaded or read as an image.
		/// </summary>
		static TileManager()
		{
			string[] strings = {"Loading ...", "No Way!"};
			Brush[] brushes = {Brushes.Gray, Brushes.Red};
			noWayTile = new Bitmap[2];
			for(int i = 0; i < noWayTile.Length; i++)
			{
				noWayTile[i] = new Bitmap(tileSize.Width, tileSize.Height);
				using (Graphics g = Graphics.FromImage(noWayTile[i]))
				{
					g.Clear(Color.Silver);
					// Centres the text using integer halves: text 60 px wide on a 256 px tile
					// starts at 128 - 30 = 98.
					float startX = tileSize.Width / 2 - (int)g.MeasureString(strings[i], SystemFonts.DefaultFont).Width / 2;
					float startY = tileSize.Height / 2 - 20;
					g.DrawString(strings[i], SystemFonts.DefaultFont, brushes[i], startX, startY);
				}
			}
		}

		#region Cache property
		/// <summary>
		/// Directory for cache
		/// </summary>
		private string cacheDirectory;
		/// <summary>
		/// Directory for cache
		/// </summary>
		public string CacheDirectory
		{
			get
			{
				return this.cacheDirectory;
			}
			private set
			{
				this.cacheDirectory = value;
			}
		}
		#endregion

		#region Data provider property
		/// <summary>
		/// Data provider for map tiles
		/// </summary>
		private string dataProvider;
		/// <summary>
		/// Data provider for map tiles
		/// </summary>
		public string DataProvider
		{
			get
			{
				return this.dataProvider;
			}
			private set
			{
				this.dataProvider = value;
			}
		}
		#endregion

		#region Min and max zoom properties
		/// <summary>
		/// Minimum zoom level
		/// </summary>
		private int minZoom;
		/// <summary>
		/// Minimum zoom level
		/// </summary>
		public int MinZoom
		{
			get
			{
				return this.minZoom;
			}
			set
			{
				this.minZoom = value;
			}
			
		}
		/// <summary>
		/// Maximum zoom level
		/// </summary>
		private int maxZoom;
		/// <summary>
		/// Maximum zoom level
		/// </summary>
		public int MaxZoom
		{
			get
			{
				return this.maxZoom;
			}
			set
			{
				this.maxZoom = value;
			}
		}
		#endregion

		/// <summary>
		/// Tile size in pixels
		/// </summary>
		public Size TileSize
		{
			get
			{
				return tileSize;
			}
		}

		#region Download threads staff
		/// <summary>
		/// List for tiles
		/// </summary>
		private List<TileItem> tilesList = new List<TileItem>();
		/// <summary>
		/// Handle used to check request of tiles
		/// </summary>
		private ManualResetEvent handle = new ManualResetEvent(false);
		/// <summary>
		/// Handle used to kill threads before destroy
		/// </summary>
		private ManualResetEvent exitHandle = new ManualResetEvent(false);
		/// <summary>
		/// Array of internal threads for downloading tiles
		/// </summary>
		public Thread[] downloaders;
		#endregion

		/// <summary>
		/// Constructor - create ans setup internal variables
		/// </summary>
		/// <param name="dataProvider">Server name to download tiles</param>
		/// <param name="cacheDirectory">Directory to save tiles, null if not</param>
		public TileManager(string dataProvider, string cacheDirectory = null)
		{
			// Setup default values
			this.MinZoom = 1;
			this.MaxZoom = 17;

			// Remove unnecessary '\' in dir name
			if(cacheDirectory != null)
				this.CacheDirectory = cacheDirectory.TrimEnd(new char[] {'\\'});
			//Setup default data provider
			this.DataProvider = dataProvider.TrimEnd(new char[] {'/'}) + @"/{0}/{1}/{2}.png";

			// Setup and start downloader threads
			downloaders = new Thread[3];
			// Three workers start at once and run until FinalizePool. DataProvider now holds the
			// server name without its trailing '/' plus "/{0}/{1}/{2}.png", filled with zoom, x
			// and y, e.g. ".../3/5/2.png".
			for(int i = 0; i < downloaders.Length; i++)
			{
				downloaders[i] = new Thread(Download);
				downloaders[i].Name = string.Format("Tile downloader #{0}", i);
				downloaders[i].Start();
			}
		}
		/// <summary>
		/// Stop all threads and exit
		/// </summary>
		public void FinalizePool()
		{
			// Setup exit handle
			exitHandle.Set();
			// Setup request handle
			handle.Set();
			// Remove thread references
			for(int i = 0; i < downloaders.Length; i++)
				downloaders[i] = null;

			// Remove downloaders reference
			downloaders = null;
		}

		/// <summary>
		/// Extracts tile from cache or schedules it retrieve
		/// </summary>
		/// <param name="zoom">Zoom level</param>
		/// <param name="x">X coord</param>
		/// <param name="y">Y coord</param>
		/// <returns>Tile and void</returns>
		public TileItem GetTile(int zoom, int x, int y)
		{
			// Check coordinates: return if outside valid range
			if(x < 0 || x >= Math.Pow(2, zoom) || y < 0 || y >= Math.Pow(2, zoom))
				return null;

			TileItem result = null;
			// Just search needed tile
			lock(tilesList)
			{
				// A list entry with a null Image is a pending request that the worker threads pick
				// up. The caller never gets that entry itself: on a first request, or while the
				// tile is still pending, it gets a fresh TileItem carrying the loading image, so
				// it must ask again later for the real tile. Valid coordinates are 0 .. 2^zoom - 1
				// on each axis, e.g. 0..7 at zoom 3; anything else returns null before this point.
				result = tilesList.FirstOrDefault(t => (t.X == x && t.Y == y && t.Zoom == zoom));
                if(result == null)
                {
                    tilesList.Add(new TileItem(x, y, zoom, null));
					result = new TileItem(x, y, zoom, noWayTile[0]);
					// Set while holding the same lock the workers hold when they Reset. A wake-up
					// can't fall between a worker's scan and its reset.
					handle.Set();
				}
				else if(result.Image == null)
				{
					result = new TileItem(x, y, zoom, noWayTile[0]);
				}
			}
			return result;
		}
		/// <summary>
		/// Calculate optimal zoom level for control size for best fit to points - smallest area of window where all points are visible
		/// </summary>
		/// <param name="size">Control size</param>
		/// <param name="topLeft">Top left point</param>
		/// <param name="bottomRight">Bottom right point</param>
		/// <returns>Zoom level (between minZoom and maxZoom)</returns>
		public int GetOptimalZoomLevel(Size size, PointF topLeft, PointF bottomRight)
		{
			int result;
			// Compares the span to show with the number of tiles that fit the control. A 512x512
			// control fits 2x2 tiles; a span of 90 by 45 gives max(45, 22.5) = 45, 360 / 45 = 8,
			// log2(8) = 3, so zoom 3.
			double destTileCountX = Convert.ToDouble(size.Width) / Convert.ToDouble(TileSize.Width);
			double srcTileCountX = bottomRight.X - topLeft.X;
			double destTileCountY = Convert.ToDouble(size.Height) / Convert.ToDouble(TileSize.Height);
			double srcTileCountY = topLeft.Y - bottomRight.Y;
			double tileFactor = Math.Max(srcTileCountX / destTileCountX, srcTileCountY / destTileCountY);

			result = 0;
			try
			{
				// A tileFactor of zero or below makes the logarithm infinite or NaN.
				// Convert.ToInt32 rejects that with OverflowException, and the 100 set there is
				// clamped down to MaxZoom.
				result = Convert.ToInt32(Math.Floor(Math.Log(360 / tileFactor, 2)));
			}
			catch (OverflowException)
			{
				result = 100;
			}

			// Clamped to MinZoom..MaxZoom, which is 1..17 unless changed.
			result = result < this.MinZoom ? this.MinZoom : result;
			result = result > this.MaxZoom ? this.MaxZoom : result;
			
			return result;
		}
		/// <summary>
		/// Download method for threads
		/// </summary>
		private void Download()
		{
			// ThreadAbortException ends the worker without error. The inner handlers catch it
			// before the general catches and leave the loop.
			try
			{
				// Polls the exit event with a 1 ms wait on every pass. FinalizePool sets
				// exitHandle and then handle, so a worker blocked in handle.WaitOne wakes up and
				// ends here.
				while(!exitHandle.WaitOne(1, true))
				{
					TileItem currentItem = null;

					// Find first not populated tile
					lock(tilesList)
					{
						for(int i = 0; i < tilesList.Count; i++)
							if(tilesList[i].Image == null)
							{
								currentItem = tilesList[i];
								break;
							}

						// Reset only after a scan under the lock found nothing pending. A request
						// added before the scan is seen by it, and one added after sets the handle
						// again.
						if(currentItem == null)
							handle.Reset();
					}

					// Wait for new tile request
					if(currentItem == null)
						handle.WaitOne();
					else
					{
						// Prepare filename for tile
						string filename = string.Format("{0}{1}Zoom{2}x{3}x{4}.png", CacheDirectory, Path.DirectorySeparatorChar, 
							currentItem.Zoom, currentItem.X, currentItem.Y);

						// Stores the image on the list entry. With c true the entry is also
						// removed, so the next GetTile for that tile queues it again. The error
						// image takes that path. Tiles read from disk or downloaded stay in the
						// list and are served from memory.
						Action<Bitmap, bool> action = (r, c) =>
						{
							currentItem.Image = r;
							if(c)
							{
								lock(tilesList)
									tilesList.Remove(currentItem);
							}
						};

						// Try to load file from cache
						if(File.Exists(filename))
						{
							// A cache file that can't be loaded as a bitmap is deleted, and the
							// tile is then requested from the network.
							try
							{
								// Load tile from cache
								action(new Bitmap(filename), false);

								// Go to next cycle
								continue;
							}
							catch(ThreadAbortException)	{ break; }
							catch (Exception)
							{
								// Delete incorrect file
								if (File.Exists(filename))
									File.Delete(filename);
							}
						}
						
						// If the request fails, stream stays null and the entry gets the error
						// image, so the tile is asked for again on its next GetTile.
						Stream stream = null;
						try
						{
							// Try to retrieve tile data from net
	                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format(DataProvider, currentItem.Zoom, currentItem.X, currentItem.Y));
	                        httpWebRequest.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-US) AppleWebKit/532.8 (KHTML, like Gecko) Chrome/3.0.600.0 Safari/532.8";
	                        // Lets the response come from the local HTTP cache when a copy exists.
	                        httpWebRequest.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.CacheIfAvailable);
	                        // The response is closed once read, so its connection is free for the next tile.
	                        using (WebResponse response = httpWebRequest.GetResponse())
	                            response.GetResponseStream().CopyTo(stream = new MemoryStream());
	                        stream.Position = 0;
	                    }
						catch (ThreadAbortException) { break; }
						catch
						{
							action(noWayTile[1], true);
						}

						// Convert into image
						if(stream != null)
						{
							// Yes - parse image
							try
							{
								Bitmap image = new Bitmap(stream);
								action(image, false);
							}
							catch (ThreadAbortException) { break; }
							catch
							{
								// No - use error image
								action(noWayTile[1], true);
							}
						}
					}
				}
			}
			catch (ThreadAbortException)
			{
			}
		}
	}
}
