using System;

namespace SOLSANEX.SharedModels.SAP.PELRITEC07
{
    public class SapSNInfoBlackListModel
    {
        public string isBlackListed { get; set; }
        public string WHS { get; set; }
        public int CardCode { get; set; }
        public string CardName { get; set; }
        public string Type { get; set; }
        public int BaseNum { get; set; }
        /// <summary>
        /// The reading adds DocTime to the stored date as milliseconds. For example, a date of
        /// 00:00 with DocTime 90000 reads back as 00:01:30.
        /// </summary>
        public DateTime docDate
        {
            get
            {
                return privateDocDate.AddMilliseconds(DocTime);
            }
            set
            {
                // DocTime is taken off again, so reading the value and then writing it back does
                // not add DocTime a second time.
                privateDocDate = value.AddMilliseconds(-DocTime);
            }
        }
        public int DocTime { get; set; }

        private DateTime privateDocDate;

    }
}
