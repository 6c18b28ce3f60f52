/*
 * Holds view options as independent bits, so any combination fits in one int and is tested with
 * bitwise AND.
 */
using System;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    [Flags]
    public enum OptionMask
    {
        None                     = 0,
        HideSubFFE = 1,
        HideNotToBeModeled = 1 << 1,
        /// <summary>
        /// Bit values do not follow declaration order: this one is bit 7, and StandardRoomConfig
        /// below is bit 10.
        /// </summary>
        LinkedModels = 1 << 7,
        SyncNotLinked = 1 << 2,
        SyncRandomly = 1 << 3,
        RoomConfig = 1 << 4,
        StandardRoomConfig = 1 << 10,

        ArticleConfig = 1 << 5,
        InstanceConfig = 1 << 6,
        ArticleResponsibilities = 1 << 8,
        Categories = 1 << 9,
        LinkMatched = 1 << 11,

        // 006's names of the same options
        SubFFE = HideSubFFE,
        NotToBeModeled = HideNotToBeModeled,
        RoomConfiguration = RoomConfig,
        ArticleConfiguration = ArticleConfig,
        InstanceConfiguration = InstanceConfig,
        ArticleResponsibility = ArticleResponsibilities,
        SynchronizeNotLinked = SyncNotLinked,
        RandomMatching = SyncRandomly,

        /// <summary>
        /// 0xFFFF sets bits 0–15, more than the twelve named bits (0xFFF), so it also includes
        /// unassigned bits.
        /// </summary>
        All = 0xFFFF
    }
}
