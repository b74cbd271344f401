/*
 * Serializable progress record with one ItemSave per track index, holding its stars, score and
 * ad-unlock flag. TotalScore and StarsCount sum over all entries on every read. GetSave looks up
 * an entry by track index and creates and appends one when it is missing, so the new entry is part
 * of Items from then on.
 */
using System.Collections.Generic;
using System;

namespace TilesHop
{
    [Serializable]
    public class DataSave
    {
        public List<ItemSave> Items;

        #region Property

        public long TotalScore
        {
            get
            {
                long sum = 0;
                foreach (var item in Items)
                {
                    sum += item.Score;
                }

                return sum;
            }
        }

        public int StarsCount
        {
            get
            {
                int sum = 0;
                foreach (var item in Items)
                {
                    sum += item.StarsCount;
                }

                return sum;
            }
        }

        #endregion

        /// <summary>
        /// Maps track index to entry and is built from Items on the first GetSave call. Duplicate
        /// Index values in Items make this build throw, because Dictionary.Add rejects repeated
        /// keys.
        /// </summary>
        private Dictionary<int, ItemSave> cache = null;

        public ItemSave GetSave(int index)
        {
            if (cache == null)
            {
                cache = new Dictionary<int, ItemSave>(Items.Count);
                foreach (var item in Items)
                {
                    cache.Add(item.Index, item);
                }
            }

            if (cache.ContainsKey(index))
                return cache[index];

            // A new entry starts with zero stars and score and IsAdsOpened false. It goes into
            // both Items and the cache so the two stay in step.
            ItemSave save = new ItemSave() { Index = index };

            Items.Add(save);
            cache.Add(index, save);

            return save;
        }
    }

    [Serializable]
    public class ItemSave
    {
        public int Index;

        public int StarsCount;
        public long Score;

        public bool IsAdsOpened;
    }

}
