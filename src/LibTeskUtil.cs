/*
 * Sends and removes DJZT records on the remote service. IncDJZT copies a local DJZTInfo into the
 * proxy's DJZTInfo type and calls SaveDJZT, while DelDJZT deletes an entry by MSGID and JLBH. Both
 * sign the call with the same constant digest and its HMAC-SHA1 signature, built with Security's
 * default key. Neither catches exceptions, so failures reach the caller.
 */
using System;
using LoginServiceLib.Login;
namespace LoginServiceLib
{
    public class LibTeskUtil
    {
        /// <summary>
        /// 添加人员执行单据执行状态
        /// </summary>
        /// <param name="token">登录凭证ID</param>
        /// <param name="djztInfo"></param>
        /// <returns></returns>
        public static Boolean IncDJZT(String token,DJZTInfo djztInfo)
        {
            using (Authorise serviceClient = new Authorise())
            {
                String digest = "tzl";
                String signature = Security.HmacSha1EnCryp(digest);
                // A null djztInfo throws NullReferenceException while the copy is built, and the
                // using block still disposes the client.
                return serviceClient.SaveDJZT(token,new LoginServiceLib.Login.DJZTInfo()
                {
                    CZYGRPID = djztInfo.CZYGRPID,
                    DEPTID = djztInfo.DEPTID,
                    DISPLAY_JLBH = djztInfo.DISPLAY_JLBH,
                    JLBH = djztInfo.JLBH,
                    MSGID = djztInfo.MSGID,
                    FDBH = djztInfo.FDBH,
                    JYFLID = djztInfo.JYFLID
                }, digest, signature);
            }
        }

        /// <summary>
        /// 取消单据执行状态
        /// </summary>
        /// <param name="token"></param>
        /// <param name="MSGID"></param>
        /// <param name="JLBH"></param>
        /// <returns></returns>
        public static Boolean DelDJZT(String token,String MSGID,String JLBH)
        {
            using (Authorise serviceClient = new Authorise())
            {
                String digest = "tzl";
                String signature = Security.HmacSha1EnCryp(digest);
                return serviceClient.DelDJZT(token,MSGID, JLBH,digest, signature);
            }
        }
    }






}
