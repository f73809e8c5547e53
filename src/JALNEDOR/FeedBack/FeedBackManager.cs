/*
 * Sends a user inquiry to the server's feedback endpoint and parses the reply into FeedBackJson,
 * whose only field is an integer result.
 */
using CF.Json;
using System;

namespace JALNEDOR.FeedBack
{
    [Serializable]
    public class FeedBackJson : JsonBase
    {
        //結果
        public int result;

        public FeedBackJson(int result)
        {
            this.result = result;
        }
    }

    public static class FeedBackManager 
    {

        /// <summary>
        /// 問合せを送る (NCMB)
        /// </summary>
        /// <param name="generate_id">ジェネレートID</param>
        /// <param name="type">問い合わせタイプ</param>
        /// <param name="comment">コメント</param>
        /// <param name="app_ver">アプリバージョン</param>
        /// <param name="success">成功時</param>
        /// <param name="failure">失敗時</param>
        /// <returns>Json取得クラス</returns>
        public static JsonController<FeedBackJson> Send(
            string generate_id,
            int type,
            string comment,
            string app_ver,
            Action<FeedBackJson> success = null,
            Action failure = null)
        {
            // The trailing arguments alternate between key and value to name the request fields.
            // Both callbacks default to null, so a caller like SecondRateDialog can send and
            // ignore the reply.
            return new JsonController<FeedBackJson>(Url.FeedBack("Send"), success, failure
                , "generate_id", generate_id
                , "type", type
                , "comment", comment
                , "app_ver", app_ver);
        }
      
    }
}
