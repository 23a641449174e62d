/*
 * Runs Conway's Game of Life on a wrapping grid in a Windows Forms window, keeping the board as
 * the pixels of a bitmap. The first paint creates two client-sized bitmaps and seeds a five-cell
 * pattern into bmp1. The Start/Stop menu toggles a timer; each tick computes the next generation
 * into bmp2, swaps the two bitmaps and invalidates the form. OnPaint only draws bmp1, and a mouse
 * press opens a menu that reseeds bmp1. Handlers that touch the bitmaps return early until the
 * first paint has created them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace MicroGOL
{
	static class Program
	{
		[MTAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}
	}

	/// <summary>
	/// Zusammenfassung für Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mniAbout;
		private System.Windows.Forms.MenuItem mniStartStop;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem mniRandom;
		private System.Windows.Forms.MenuItem mniFPentomino;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Form1()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The timer starts disabled and ticks every 30 ms once Start enables it; any mouse button
		/// press opens the Random/f-Pentomino menu at the cursor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mniAbout = new System.Windows.Forms.MenuItem();
			this.mniStartStop = new System.Windows.Forms.MenuItem();
			this.timer = new System.Windows.Forms.Timer();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.mniRandom = new System.Windows.Forms.MenuItem();
			this.mniFPentomino = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mniAbout);
			this.mainMenu1.MenuItems.Add(this.mniStartStop);
			// 
			// mniAbout
			// 
			this.mniAbout.Text = "About";
			this.mniAbout.Click += new System.EventHandler(this.mniAbout_Click);
			// 
			// mniStartStop
			// 
			this.mniStartStop.Text = "Start";
			this.mniStartStop.Click += new System.EventHandler(this.mniStartStop_Click);
			// 
			// timer
			// 
			this.timer.Interval = 30;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.Add(this.mniRandom);
			this.contextMenu.MenuItems.Add(this.mniFPentomino);
			// 
			// mniRandom
			// 
			this.mniRandom.Text = "Random";
			this.mniRandom.Click += new System.EventHandler(this.mniRandom_Click);
			// 
			// mniFPentomino
			// 
			this.mniFPentomino.Text = "f-Pentomino";
			this.mniFPentomino.Click += new System.EventHandler(this.mniFPentomino_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Text = "MicroGOL (c) Torberio Melsanex 2008";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// bmp1 is the current generation and the only one drawn; bmp2 is scratch that each tick
		/// fully overwrites.
		/// </summary>
		private Bitmap bmp1 = null;
		private Bitmap bmp2 = null;

		private void mniStartStop_Click(object sender, EventArgs e)
		{
			if(timer.Enabled)
			{
				timer.Enabled = false;
				mniStartStop.Text = "Start";
			}
			else
			{
				timer.Enabled = true;
				mniStartStop.Text = "Stop";
			}
		}

		/// <summary>
		/// Left empty so the default background erase is skipped.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			// The grid size is fixed at the client size of the first paint. bmp2 needs no clearing
			// because every tick writes each of its pixels.
			if(bmp1 == null)
			{
				bmp1 = new Bitmap(ClientSize.Width, ClientSize.Height, PixelFormat.Format32bppRgb);
				using(Graphics g = Graphics.FromImage(bmp1))
					g.Clear(Color.White);
				bmp2 = new Bitmap(ClientSize.Width, ClientSize.Height, PixelFormat.Format32bppRgb);
				
				mniFPentomino_Click(null, null);
			}

			e.Graphics.DrawImage(bmp1, 0, 0);
		}

		/// <summary>
		/// Computes one generation from bmp1 into bmp2, then swaps them. Each pixel is read by its
		/// low 16 bits: black reads as 0 and is a live cell; white reads as -1 and is a dead cell.
		/// </summary>
		private unsafe void timer_Tick(object sender, System.EventArgs e)
		{
			if(bmp1 == null)
				return;

			BitmapData bmp1Lock = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);
			BitmapData bmp2Lock = bmp2.LockBits(new Rectangle(0, 0, bmp2.Width, bmp2.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);

			int* pBuf = (int*)bmp1Lock.Scan0.ToPointer();
			int* pBmp = (int*)bmp2Lock.Scan0.ToPointer();
			
			int w = bmp1Lock.Width;
			int h = bmp1Lock.Height;
			int rm = w-1;
			for(int y=0; y<h; y++)
			{
				// Rows wrap: y = 0 gives ya = h-1, and y = h-1 gives yc = 0.
				int ya = (y-1+h)%h;
				int yc = (y+1)%h;
				
				int box2 = 0;

				// A column sum starts at 3 and adds each cell's 0 or -1, so it counts the live
				// cells: one live and two dead gives 3-2 = 1. box0 starts as wrapped column w-1
				// and box1 as column 0.
				int box0 = 3;
				box0 += (short)pBuf[ya*w + rm];
				box0 += (short)pBuf[y*w + rm];
				box0 += (short)pBuf[yc*w + rm];

				int box1 = 3;
				box1 += (short)pBuf[ya*w];
				box1 += (short)pBuf[y*w];
				box1 += (short)pBuf[yc*w];

				int box = box0 + box1;

				int tof = y*w;
				// box is a sliding sum of three column counts, the live cells in the 3x3 block
				// including the centre. Each step drops box2, shifts, and adds column x, which
				// runs one ahead of tx and wraps to 0 on the last step; at tx = 0, box = col w-1 +
				// col 0 + col 1.
				for(int x=1, tx=0; tx<w; tx++)
				{
					short result = -1;
					bool alive = (short)pBuf[tof] == 0;
					box -= box2;
					box2 = box0;
					box0 = box1;
					box1 = 3;
					box1 += (short)pBuf[ya*w + x];
					box1 += (short)pBuf[y*w + x];
					box1 += (short)pBuf[yc*w + x];
					box += box1;
					// box includes the cell itself, so 3 is a birth or survival with 2 neighbours,
					// and 4 on a live cell is survival with 3.
					if(box == 3 || (alive && box == 4))
						result = 0;
					// The short -1 widens to int -1, a white pixel.
					pBmp[tof] = result;
					
					if(++x == w) x = 0;
					tof++;
				}
			}

			bmp1.UnlockBits(bmp1Lock);
			bmp2.UnlockBits(bmp2Lock);

			Bitmap bmptmp = bmp1;
			bmp1 = bmp2;
			bmp2 = bmptmp;
			
			Invalidate();
		}

		private void Form1_MouseDown(object sender, MouseEventArgs e)
		{
			contextMenu.Show(this, new Point(e.X, e.Y));
		}

		private unsafe void mniRandom_Click(object sender, EventArgs e)
		{
			if(bmp1 == null)
				return;
			
			Random r = new Random();
			BitmapData bmp1Pix = bmp1.LockBits(new Rectangle(0, 0, bmp1.Width, bmp1.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);

			int* pBuf = (int*)bmp1Pix.Scan0.ToPointer();
			
			int w = bmp1Pix.Width;
			int h = bmp1Pix.Height;
			for(int j=0; j<h; j++)
			{
				int to = j*w;
				for(int i=0; i<w; i++)
				{
					// Next(9) yields 0..8, so about 2 in 9 cells start live.
					if(r.Next(9) >= 7)
						pBuf[to++] = 0;
					else
						pBuf[to++] = -1;
				}
			}

			bmp1.UnlockBits(bmp1Pix);

			Invalidate();
		}

		private void mniFPentomino_Click(object sender, EventArgs e)
		{
			if(bmp1 == null)
				return;

			// Clearing makes every cell dead; Color.Black has low 16 bits 0, so the five pixels
			// set around the centre read as live.
			using(Graphics g = Graphics.FromImage(bmp1))
				g.Clear(Color.White);

			bmp1.SetPixel(bmp1.Width/2, bmp1.Height/2, Color.Black);
			bmp1.SetPixel(bmp1.Width/2 - 1, bmp1.Height/2, Color.Black);
			bmp1.SetPixel(bmp1.Width/2, bmp1.Height/2 + 1, Color.Black);
			bmp1.SetPixel(bmp1.Width/2, bmp1.Height/2 - 1, Color.Black);
			bmp1.SetPixel(bmp1.Width/2 + 1, bmp1.Height/2 - 1, Color.Black);
			
			Invalidate();
		}

		private void mniAbout_Click(object sender, EventArgs e)
		{
			MessageBox.Show("A Game Of Life\n\nMicroGOL v8.12\n(c) Torberio Melsanex 2008\n\nwww.evrino.com", "About");
		}
	}
}
