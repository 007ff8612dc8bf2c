/*
 * Defines the SpecialOffer row, which carries only its integer ID, and the SpecialOfferManager
 * container that stores rows by that key.
 */
using System;

namespace TBL.DataTable
{
    [Serializable]
    public class SpecialOffer : ITBL<int>
    {
        public int ID;

        public int TBL_ID
        {
            get { return ID; }
        }

        public SpecialOffer ShallowCopy()
        {
            return ((SpecialOffer)MemberwiseClone());
        }
    };

    public class SpecialOfferManager : Container<SpecialOfferManager, SpecialOffer, System.Int32>
    {
    }
}
