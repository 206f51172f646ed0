/*
 * Pairs a BonusEntryType tag with an untyped value; both properties are set only by the
 * constructor.
 */
namespace MelriRia
{
    public class BonusResultEntry
    {
        #region PROPERTIES
        public BonusEntryType EntryType { get; private set; }
        /// <summary>
        /// Typed as object, so callers must cast it to use a specific type.
        /// </summary>
        public object EntryValue { get; private set; }
        #endregion

        #region CTOR
        public BonusResultEntry(BonusEntryType entryType, object entryValue)
        {
            EntryType = entryType;
            EntryValue = entryValue;
        }
        #endregion
    }
}
