/*
 * Reads the clan tables from one binary asset: Load wraps its bytes in a reader, then LoadBinary
 * consumes a leading 32-bit integer and has four managers read in turn, stopping at the first
 * failure.
 */
using System.IO;
using TBL;

namespace TBL.ClanTable
{
    public partial class ClanCardExpManager : Container<ClanCardExpManager, ClanCardExp, int> {}

    public partial class Loader
    {
        public static bool Load(UnityEngine.TextAsset _textAsset)
        {
            using (Stream stream = new MemoryStream(_textAsset.bytes))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                return LoadBinary(reader);
            }
        }

        public static bool LoadBinary(BinaryReader _br)
        {
            int version = _br.ReadInt32();

            // Keep this order in step with the data layout, because every manager continues
            // reading from this one shared reader.
            if (!ClanFactorManager.Instance.Load(_br)) return false;

            if (!DonationListManager.Instance.Load(_br)) return false;

            if (!DonationLimitManager.Instance.Load(_br)) return false;

            if (!ClanCardExpManager.Instance.Load(_br)) return false;

            return true;
        }
    }
}
