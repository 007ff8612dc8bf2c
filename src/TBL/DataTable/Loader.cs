/*
 * Reads every game data table from one binary blob. Load wraps a Unity TextAsset's bytes in a
 * MemoryStream and a BinaryReader and hands the reader to LoadBinary. LoadBinary skips a leading
 * 32-bit integer and then asks each table manager's singleton, one after another, to read its
 * table from that same reader. The result is true only when every manager reports success.
 */
using UnityEngine;
using System.IO;

namespace TBL.DataTable
{
    public class Loader
    {
        static public bool Load(TextAsset _textAsset)
        {
            Stream stream = new MemoryStream(_textAsset.bytes);
            BinaryReader reader = new BinaryReader(stream);

            // The reader and stream are closed only after LoadBinary returns, whichever value it
            // returned.
            bool ret = LoadBinary(reader);
            
            stream.Close();
            reader.Close();
            
            return ret;
        }

        static public bool LoadBinary(BinaryReader _br)
        {
            // The first four bytes are read and discarded so that the first table, cards, starts
            // at the right offset.
            _br.ReadInt32();

            // Order matters because the reader is sequential. Each manager must be called in the
            // same order its table was written. The first false stops loading, and the managers
            // after it are never called.
            if (CardManager.Instance.Load(_br) == false) { return false; }
            if (UnionsManager.Instance.Load(_br) == false) { return false; }
            if (BuffManager.Instance.Load(_br) == false) { return false; }
            if (DamageFactorManager.Instance.Load(_br) == false) { return false; }
            if (SkillAndItemManager.Instance.Load(_br) == false) { return false; }
            if (SoulItemManager.Instance.Load(_br) == false) { return false; }
            if (SoulItemActiveManager.Instance.Load(_br) == false) { return false; }
            if (MarketManager.Instance.Load(_br) == false) { return false; }
            if (PriceManager.Instance.Load(_br) == false) { return false; }
            if (UseItemManager.Instance.Load(_br) == false) { return false; }
            if (UseItem_GachaManager.Instance.Load(_br) == false) { return false; }
            if (InitDataManager.Instance.Load(_br) == false) { return false; }
            if(HeroGradeManager.Instance.Load(_br) == false) { return false; }
            if (BoxGradeManager.Instance.Load(_br) == false) { return false; }
            if(GradeManager.Instance.Load(_br) == false) { return false; }
            if (UserGradeManager.Instance.Load(_br) == false) { return false; }
            if (StageManager.Instance.Load(_br) == false) { return false; }
            if (QuestManager.Instance.Load(_br) == false) { return false; }
            if (CashShopManager.Instance.Load(_br) == false) { return false; }
            if (SpecialOfferManager.Instance.Load(_br) == false) { return false; }
            if (LobbyBuffManager.Instance.Load(_br) == false) { return false; }
            if (ActionManager.Instance.Load(_br) == false) { return false; }
            if (EmotionManager.Instance.Load(_br) == false) { return false; }
            if (PushManager.Instance.Load(_br) == false) { return false; }
            if (FriendsManager.Instance.Load(_br) == false) { return false; }
            if (MailBoxManager.Instance.Load(_br) == false) { return false; }

            return true;
        }
    }
}
