/*
 * Serializable license description with four string properties over private fields and a store
 * list. GetSystemLicense fills it from the service reply and appends stores to StoreInfoList. That
 * list starts as an empty list, so appending needs no null check unless a caller replaces it.
 */
using System;
using System.Collections.Generic;

namespace LoginServiceLib
{
    [Serializable]
    public class SystemLicense
    {
        private string id;
        /// <summary>
        /// 系统ID
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }

        }

        private string name;
        /// <summary>
        /// 系统名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string version;
        /// <summary>
        /// 系统版本号
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// The expiry is kept as a string copied as-is from the service, and no date parsing
        /// happens in this class.
        /// </summary>
        private string expires;
        /// <summary>
        /// 系统授权到期日
        /// </summary>
        public string Expires
        {
            get { return expires; }
            set { expires = value; }
        }

        /// <summary>
        /// 门店信息集合
        /// </summary>
        private List<StoreInfo> storeInfoList = new List<StoreInfo>();
        /// <summary>
        /// 门店信息集合
        /// </summary>
        public List<StoreInfo> StoreInfoList
        {
            get { return storeInfoList; }
            set { storeInfoList = value; }
        }
    }
}
