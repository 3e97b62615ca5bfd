/*
 * Serializable store record with five public string fields, filled by copying the service proxy's
 * StoreInfo.
 */
using System;

namespace LoginServiceLib
{
    [Serializable]
    public class StoreInfo
    {
        public string storeNo;            //门点编号
        public string storeName;            //门店名称
        public string fdlxdm;               // 门店类型代码
        public string srvid_hs;         //所属系统ID
        public string wlzxbh;              //网络中心编号


    }
}
