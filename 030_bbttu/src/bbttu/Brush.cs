using System;
using System.Drawing;

namespace bbttu
{
	/// <summary>
	/// A brush of one colour for drawing the terminal; derived classes hold the native or managed
	/// brush and free it in eskqo.
	/// </summary>
	internal abstract class oowhm : IDisposable
	{
		private readonly Color color;

		protected oowhm(Color color)
		{
			this.color = color;
		}

		/// <summary>The colour of the brush.</summary>
		public Color mesfl
		{
			get { return color; }
		}

		/// <summary>Frees the brush; disposing is false when called from a finalizer.</summary>
		protected virtual void eskqo(bool disposing)
		{
		}

		public void Dispose()
		{
			eskqo(true);
			GC.SuppressFinalize(this);
		}
	}
}
