global using mmwcj = Rebex.TerminalEmulation.TerminalFont;

using System;
using System.Drawing;

namespace bbttu
{
	/// <summary>
	/// A surface the terminal screen is drawn on: brushes of its colours, glyphs of a font, filled
	/// rectangles and moved areas.
	/// </summary>
	internal abstract class udpgn : IDisposable
	{
		/// <summary>A brush of the colour for this surface.</summary>
		public abstract oowhm eokoa(Color color);

		/// <summary>The glyph-drawing font of a terminal font, or null.</summary>
		public abstract wpmmo rpwxi(mmwcj font);

		/// <summary>Draws a character in its cell.</summary>
		public abstract void nxeze(char chr, int x, int y, wpmmo style, uauru properties, oowhm background, oowhm foreground);

		/// <summary>Fills a rectangle with the brush's colour.</summary>
		public abstract void azbrv(oowhm color, int x, int y, int width, int height);

		/// <summary>Moves an area; returns the rectangles left to be drawn again.</summary>
		public abstract Rectangle[] kbfuf(int sourceX, int sourceY, int width, int height, int destX, int destY);

		/// <summary>Sends what was drawn to the device.</summary>
		public virtual void kmcot()
		{
		}

		/// <summary>Resizes the surface.</summary>
		public virtual void gwhug(int width, int height)
		{
		}

		/// <summary>Frees the surface; explicitDisposing is false when called from a finalizer.</summary>
		protected virtual void mdfec(bool explicitDisposing)
		{
		}

		public void Dispose()
		{
			mdfec(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// A surface that can limit drawing to a rectangle (to draw a cursor over part of a cell).
	/// </summary>
	internal interface bvfyw
	{
		/// <summary>Limits the drawing to the rectangle; an empty one removes the limit.</summary>
		void ouxxw(Rectangle rect);

		void nxeze(char chr, int x, int y, wpmmo style, uauru properties, oowhm background, oowhm foreground);
	}
}
