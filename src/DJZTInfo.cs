/*
 * Serializable holder of seven public string fields that IncDJZT copies one by one into the remote
 * service's own DJZTInfo type.
 */
using System;

namespace LoginServiceLib
{
    [Serializable]
    public class DJZTInfo
    {
        //功能菜单ID
        public String MSGID;
        //单据记录编号
        public String JLBH;
        //部门ID
        public String DEPTID;
        //机构单据号
        public String DISPLAY_JLBH;
        //人员权限组ID
        public String CZYGRPID;

        //门点发生单据号
        public String FDBH;

        //交易分类ID
        public String JYFLID;
    }
}
