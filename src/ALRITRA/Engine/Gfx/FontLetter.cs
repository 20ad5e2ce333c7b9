namespace ALRITRA.Engine.Gfx
{
	/// <summary>
	/// A letter in the font.
	/// </summary>
	public struct FontLetter
	{
		/// <summary>
		/// The x position in the font file.
		/// </summary>
		public float X;

		/// <summary>
		/// The y position in the font file.
		/// </summary>
		public float Y;
		
		/// <summary>
		/// The width of the letter in the font file.
		/// </summary>
		public float Width;

		/// <summary>
		/// The height of the letter in the font file.
		/// </summary>
		public float Height;
		
		/// <summary>
		/// The amount of pixels to offset the char by.
		/// </summary>
		public float XOffset;
		
		/// <summary>
		/// The amount of pixels to offset the line by.
		/// </summary>
		public float YOffset;

		/// <summary>
		/// The amount of pixels to advance forward before next letter.
		/// </summary>
		public float XAdvance;
	}
}	
