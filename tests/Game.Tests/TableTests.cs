using System.IO;
using System.Text;
using Xunit;

namespace Game.Tests
{
	// The data tables, read by their own loader from the binary layout that TBL/Container.cs describes.
	public class TableTests
	{
		static void WriteString(BinaryWriter w, string s)
		{
			w.Write(s.Length);
			w.Write(s.ToCharArray());
		}

		static void WriteEffect(BinaryWriter w, int id, string path)
		{
			w.Write(id);            // ID
			WriteString(w, path);   // Path
			WriteString(w, "");     // SoundPath
			w.Write(0.5f);          // SoundDelay
			w.Write(1);             // Loop
			w.Write(0);             // Local
			WriteString(w, "Hand"); // AttachName
			w.Write(1f); w.Write(2f); w.Write(3f); // PosX, PosY, PosZ
			w.Write(0f);            // Pull
			w.Write(0);             // BillboardY
		}

		[Fact]
		public void LoadFindsRowsByIdAndKeepsTheFirstOfARepeatedId()
		{
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms, Encoding.UTF8);
			w.Write(3);
			WriteEffect(w, 10, "fx/first");
			WriteEffect(w, 20, "fx/second");
			WriteEffect(w, 10, "fx/repeat");
			w.Write(7); // the next value in the stream stays aligned
			ms.Position = 0;
			var r = new BinaryReader(ms, Encoding.UTF8);

			Assert.True(TBL.FXTable.EffectManager.Instance.Load(r));

			Assert.Equal(2, TBL.FXTable.EffectManager.list.Count);
			var row = TBL.FXTable.EffectManager.GetData(10);
			Assert.Equal("fx/first", row.Path);
			Assert.Equal("Hand", row.AttachName);
			Assert.Equal(2f, row.PosY);
			Assert.Equal("fx/second", TBL.FXTable.EffectManager.GetData(20).Path);
			Assert.Null(TBL.FXTable.EffectManager.GetData(30));
			Assert.Equal(7, r.ReadInt32());
		}
	}
}
