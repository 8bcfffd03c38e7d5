/*
 * Holds one button state record and writes it to an SWF stream as a flag byte, two words, a matrix
 * and a color transform.
 */
namespace C1.C1Flash.Base
{
	internal class ButtonRecord : SwfElement
	{
		private bool hit_;
		private bool down_;
		private bool over_;
		private bool up_;
		private ushort layer_;
		private MatrixRecord matrix_;
		private FlashTag colorTransform_;
		private ushort characterID_;

		public ButtonRecord(bool up, bool over, bool down, bool hit,
			ushort characterID, ushort layer, MatrixRecord matrix, FlashTag colorTransform)
		{
			up_ = up;
			over_ = over;
			down_ = down;
			hit_ = hit;
			characterID_ = characterID;
			layer_ = layer;
			matrix_ = matrix;
			colorTransform_ = colorTransform;
		}

		public void WriteToSWFStream(FSWFStream stream)
		{
			// Four zero bits, then the hit, down, over and up flags, fill exactly one byte; the
			// flags are written in the reverse of the constructor's parameter order.
			stream.WriteBits(0, 4);
			stream.WriteBits((uint)(hit_ ? 1 : 0), 1);
			stream.WriteBits((uint)(down_ ? 1 : 0), 1);
			stream.WriteBits((uint)(over_ ? 1 : 0), 1);
			stream.WriteBits((uint)(up_ ? 1 : 0), 1);

			stream.WriteWord(characterID_);
			stream.WriteWord(layer_);

			matrix_.WriteToSWFStream(stream);
			colorTransform_.WriteToSWFStream(stream);
		}
	}
}
