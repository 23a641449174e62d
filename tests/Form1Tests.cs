/*
 * Tests the Game of Life window by showing it, calling its private menu and timer handlers through
 * reflection, and reading its board bitmap back as lists of black pixels. A test must show the
 * form and pump messages before it reads the board, because the board bitmap is null until the
 * first paint creates and seeds it. Expected cells are built with Cells, whose sort order matches
 * the order Pixels scans in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MicroGOL.Tests
{
	/// <summary>
	/// Drives Form1 as Program starts it, and reaches its handlers and bitmaps as its menus would.
	/// </summary>
	public class Form1Tests
	{
		static object Field(Form1 form, string name)
		{
			// If the name is misspelt, GetField returns null and the GetValue call throws.
			return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		static void Call(Form1 form, string handler)
		{
			// The handler gets a null sender and empty event args, as its (object, EventArgs)
			// parameters allow.
			typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
		}

		static Form1 Shown()
		{
			Form1 form = new Form1();
			form.Show();
			// DoEvents lets the pending paint run, and that paint is what fills bmp1.
			Application.DoEvents();
			return form;
		}

		static Bitmap Board(Form1 form)
		{
			return (Bitmap)Field(form, "bmp1");
		}

		/// <summary>
		/// The pixels of the given colour, row by row; black ones are live cells.
		/// </summary>
		static List<Point> Pixels(Bitmap bmp, int rgb = 0)
		{
			List<Point> found = new List<Point>();
			for(int y=0; y<bmp.Height; y++)
				for(int x=0; x<bmp.Width; x++)
					if((bmp.GetPixel(x, y).ToArgb() & 0xFFFFFF) == rgb)
						found.Add(new Point(x, y));
			return found;
		}

		static List<Point> Cells(params int[] xy)
		{
			List<Point> cells = new List<Point>();
			for(int i=0; i<xy.Length; i+=2)
				cells.Add(new Point(xy[i], xy[i+1]));
			// Sorting by Y then X matches Pixels' row-major scan, so the two lists can be compared
			// with Assert.Equal.
			return cells.OrderBy(p => p.Y).ThenBy(p => p.X).ToList();
		}

		static List<Point> Seed(Bitmap bmp)
		{
			int cx = bmp.Width/2, cy = bmp.Height/2;
			// On a 200x200 board the centre is (100,100), giving cells (100,100), (99,100),
			// (100,101), (100,99) and (101,99).
			return Cells(cx, cy, cx-1, cy, cx, cy+1, cx, cy-1, cx+1, cy-1);
		}

		[Fact]
		public void FirstPaintSeedsThePentominoInTheMiddle()
		{
			using(Form1 form = Shown())
			{
				Bitmap bmp = Board(form);
				Assert.NotNull(bmp);
				Assert.Equal(Seed(bmp), Pixels(bmp));
			}
		}

		[Fact]
		public void StartStopRunsGenerations()
		{
			using(Form1 form = Shown())
			{
				System.Windows.Forms.Timer timer = (System.Windows.Forms.Timer)Field(form, "timer");
				MenuItem item = (MenuItem)Field(form, "mniStartStop");
				List<Point> seed = Seed(Board(form));

				Call(form, "mniStartStop_Click");
				Assert.True(timer.Enabled);
				Assert.Equal("Stop", item.Text);
				// Thirty 10 ms sleeps, each followed by DoEvents, give the timer time to tick on
				// this thread.
				for(int i=0; i<30; i++)
				{
					Thread.Sleep(10);
					Application.DoEvents();
				}
				Assert.NotEqual(seed, Pixels(Board(form)));

				Call(form, "mniStartStop_Click");
				Assert.False(timer.Enabled);
				Assert.Equal("Start", item.Text);
			}
		}

		[Fact]
		public void RandomFillsAboutTwoInNineWithBlackAndWhite()
		{
			using(Form1 form = Shown())
			{
				Call(form, "mniRandom_Click");
				Bitmap bmp = Board(form);
				int live = Pixels(bmp).Count;
				// Every pixel must be pure black or pure white.
				Assert.Equal(bmp.Width * bmp.Height, live + Pixels(bmp, 0xFFFFFF).Count);
				// The range brackets 2/9, which is about 0.222.
				Assert.InRange((double)live / (bmp.Width * bmp.Height), 0.18, 0.27);
			}
		}

		[Fact]
		public void FPentominoClearsTheBoardBackToTheSeed()
		{
			using(Form1 form = Shown())
			{
				Call(form, "mniRandom_Click");
				Call(form, "mniFPentomino_Click");
				Bitmap bmp = Board(form);
				Assert.Equal(Seed(bmp), Pixels(bmp));
			}
		}

		[Fact]
		public void AboutOpensItsBox()
		{
			using(Form1 form = Shown())
			{
				List<string> titles = new List<string>();
				System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
				closer.Interval = 200;
				// The About box is modal, so Call blocks until it closes. This timer fires inside
				// the box's message loop, records the titles of the other open forms and closes
				// them, which lets Call return.
				closer.Tick += delegate
				{
					closer.Stop();
					foreach(Form open in Application.OpenForms.Cast<Form>().ToList())
						if(open != form)
						{
							titles.Add(open.Text);
							open.Close();
						}
				};
				closer.Start();
				Call(form, "mniAbout_Click");
				closer.Dispose();
				Assert.Equal(new[] { "About" }, titles);
			}
		}

		/// <summary>
		/// One tick on shapes drawn as the code draws them: a blinker turns, a block stays, a lone
		/// cell dies, and blinkers in both phases over the last and first columns and rows turn
		/// across the edge.
		/// </summary>
		[Fact]
		public void TickAppliesTheRuleAndWrapsEveryEdge()
		{
			using(Form1 form = Shown())
			{
				Bitmap bmp = Board(form);
				int w = bmp.Width, h = bmp.Height;
				Graphics.FromImage(bmp).Clear(Color.White);
				// Shapes set here: a horizontal blinker on row 20, a block at 50..51, a lone cell
				// at (80,80), and blinkers across the right/left edge on row 100, down column 0,
				// across the bottom/top edge in column 120, and along row 0.
				foreach(Point p in Cells(19,20, 20,20, 21,20, 50,50, 51,50, 50,51, 51,51, 80,80,
					w-1,100, 0,100, 1,100, 0,149, 0,150, 0,151, 120,h-1, 120,0, 120,1, 169,0, 170,0, 171,0))
					bmp.SetPixel(p.X, p.Y, Color.Black);

				Call(form, "timer_Tick");

				// For example, cells w-1, 0 and 1 on row 100 turn into column 0 at rows 99..101.
				// The column-0 blinker at rows 149..151 turns into w-1, 0 and 1 on row 150.
				Assert.Equal(Cells(20,19, 20,20, 20,21, 50,50, 51,50, 50,51, 51,51,
					0,99, 0,100, 0,101, w-1,150, 0,150, 1,150, 119,0, 120,0, 121,0, 170,h-1, 170,0, 170,1), Pixels(Board(form)));
			}
		}

		[Fact]
		public void HandlersBeforeTheFirstPaintDoNothing()
		{
			// The form is never shown, so no paint runs and bmp1 stays null.
			using(Form1 form = new Form1())
			{
				Call(form, "mniRandom_Click");
				Call(form, "mniFPentomino_Click");
				Call(form, "timer_Tick");
				Assert.Null(Board(form));
			}
		}
	}
}
