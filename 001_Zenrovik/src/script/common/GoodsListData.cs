/*
 * A serializable record for one goods entry, with every field stored as a string, including
 * prices, counts, ids and the creation time.
 */
using System;


namespace script.common
{
    [Serializable]
    public class GoodsListData
    {
        public string _goodsId;
        public string _name;
        public string _goodsNo;
        public string _comments;
        public string _sale;
        public string _grade;
        public string _img;
        public string _sellPrice;
        public string _storeNums;
        public string _sellerId;
        public string _layerType;
        public string _createTime;

    }
}
