/*
 * Parses one stage record from a delimited text line into a StageData value and records whether it
 * is usable in success. The constructor splits the line on '_' and reads five integers, a digit
 * string of NG values, the main ball and a '~'-separated ball list, passing the last three through
 * GetNgList, GetBall and GetBallList. For example, "3_10_500_300_400_12_20&1&2_21&3&4~22&5&6"
 * gives stage 3, 10 moves, NG [1,2], a main ball of type 20 at (1,2) and two listed balls.
 * Non-numeric integer fields make int.Parse throw, which is not caught here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージ情報
/// </summary>
public struct StageData
{
    // 分割文字
    private const char Split = '_';
    /// <summary>
    /// The three delimiters nest: '_' separates stage fields, '~' separates balls inside the
    /// ball-list field, and '&amp;' separates type, x and y inside one ball, so none of them may
    /// appear inside another's values.
    /// </summary>
    private const char BallSplit = '~';
    private const char BallElementSplit = '&';

    // ステージ区切り
    public const char StageSplit = '$';

    /// <summary>ステージNo</summary>
    public int stageNo;
    /// <summary>何手</summary>
    public int moves;
    /// <summary>クリアScore</summary>
    public int score;
    /// <summary>１つ星</summary>
    public int star1;
    /// <summary>２つ星</summary>
    public int star2;
    /// <summary>NG指定</summary>
    public List<int> ngList;
    /// <summary>メインボール</summary>
    public Ball mainBall;
    /// <summary>ボールリスト</summary>
    public List<Ball> ballList;
    /// <summary>成功フラグ</summary>
    public bool success;

    /// <summary>[ステージデータ] </summary>
    public enum StageElement
    {
        /// <summary>ステージNo</summary>
        StageNo,
        /// <summary>何手</summary>
        Moves,
        /// <summary>クリアスコア</summary>
        Score,
        /// <summary>1つ星必要スコア</summary>
        Star1,
        /// <summary>2つ星必要スコア</summary>
        Star2,
        /// <summary>NG指定</summary>
        Ng,
        /// <summary>メインボール</summary>
        MainBall,
        /// <summary>ボールリスト</summary>
        BallList,
        /// <summary>要素数</summary>
        Max
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="stageData">ステージデータ</param>
    public StageData(string stageData)
    {
        // 初期化
        stageNo = 0;
        // Every field gets a default before parsing, so a line with too few fields, or one that
        // fails validation, still yields a complete value with success false.
        moves = 0;
        score = 0;
        star1 = 0;
        star2 = 0;
        ngList = new List<int>();
        mainBall = new Ball();
        ballList = new List<Ball>();
        success = false;

        // 分割
        string[] data = stageData.Split(Split);

        // NULLと要素数チェック
        if (data != null && data.Length >= (int)StageElement.Max)
        {
            // ステージNo
            stageNo = int.Parse(data[(int)StageElement.StageNo]);

            // 何手
            moves = int.Parse(data[(int)StageElement.Moves]);

            // クリアスコア
            score = int.Parse(data[(int)StageElement.Score]);

            // 星1
            star1 = int.Parse(data[(int)StageElement.Star1]);

            // 星2
            star2 = int.Parse(data[(int)StageElement.Star2]);

            // NG指定
            ngList = GetNgList(data[(int)StageElement.Ng]);

            // メインボール
            mainBall = GetBall(data[(int)StageElement.MainBall]);

            // ボールリスト取得
            ballList = GetBallList(data[(int)StageElement.BallList], stageNo);

            // ステージNO、何手、メインボール、ボールリストにエラーが無いか
            if ((stageNo > 0 || stageNo == -1) && moves > 0 && mainBall.success && ballList.Count > 0)
            {
                // Stage number must be positive or exactly -1, moves positive, the main ball
                // parsed and at least one listed ball valid. A line with fewer than eight fields
                // skips this check and logs nothing.
                success = true;
                return;
            }
            else
            {
                Debug.LogError(stageNo + "ステージが不正です");
            }
        }
    }

    /// <summary>
    /// Get NG List
    /// </summary>
    /// <param name="s">string</param>
    /// <returns>ngList</returns>
    public List<int> GetNgList(string s)
    {
        List<int> ngList = new List<int>();

        // 数値データ以外は取得しない
        foreach (char ng in s)
        {
            // Only digit characters count, and each digit is one NG value, so "102" yields [1,2]:
            // the 0 is dropped and multi-digit values cannot be expressed.
            if (char.IsNumber(ng))
            {
                int check = int.Parse(ng.ToString());
                if (check > 0)
                {
                    ngList.Add(check);
                }
            }
            else
            {
                // A non-digit character is logged and skipped, so parsing goes on with the rest of
                // the string.
                Debug.LogError("NG指定に数値以外がはいってます");
            }
        }

        return ngList;
    }

    /// <summary>
    /// Get Ball List
    /// </summary>
    /// <param name="ballData">string</param>
    /// <param name="stageNo">stage No</param>
    /// <returns>ballList</returns>
    public List<Ball> GetBallList(string ballData, int stageNo)
    {
        List<Ball> ballList = new List<Ball>();
        // A field with no '~' yields a single element, and an empty field yields one empty string,
        // which GetBall rejects, leaving the list empty and failing the stage.
        string[] ball = ballData.Split(BallSplit);

        if (ball != null && ball.Length > 0)
        {
            // チェック
            for (int index = 0; index < ball.Length; index++)
            {
                Ball check = GetBall(ball[index]);
                if (check.success)
                {
                    ballList.Add(check);
                }
                else
                {
                    // Invalid balls are logged with a 1-based position and left out, so later
                    // balls shift down in the returned list.
                    Debug.LogError(stageNo + "ステージのボール" + (index + 1) + "個目が不正です");
                }
            }
        }

        return ballList;
    }

    /// <summary>ボール構成</summary>
    public struct Ball
    {
        /// <summary>ボール種類</summary>
        public int type;
        /// <summary>X位置</summary>
        public int x;
        /// <summary>Y位置</summary>
        public int y;
        /// <summary>成功フラグ</summary>
        public bool success;

        /// <summary>[ボールデータ] </summary>
        public enum Element
        {
            /// <summary>種類</summary>
            Type,
            /// <summary>X軸</summary>
            X,
            /// <summary>Y軸</summary>
            Y,
            /// <summary>要素数</summary>
            Max
        }

        /// <summary>
        /// ボール種類
        /// </summary>
        public enum Type
        {
            /// <summary>黒色</summary>
            Black = 20,
            /// <summary>赤</summary>
            Red = 21,
            /// <summary>青</summary>
            Blue = 22
        }
    }

    /// <summary>
    /// Get Ball
    /// </summary>
    /// <param name="s">string</param>
    /// <returns>ball</returns>
    public Ball GetBall(string s)
    {
        Ball ball = new Ball();
        // On any rejection the ball keeps type, x and y at 0 with success false, and callers must
        // check success rather than the coordinates.
        ball.success = false;

        // NULLCHK
        if (!string.IsNullOrEmpty(s))
        {
            // Fields past the third are ignored, so "20&1&2&9" parses as type 20 at (1,2).
            string[] split = s.Split(BallElementSplit);

            // NULLと要素数チェック
            if (split != null && split.Length >= (int)Ball.Element.Max)
            {
                // 種類取得
                ball.type = int.Parse(split[(int)Ball.Element.Type]);

                // X位置取得
                ball.x = int.Parse(split[(int)Ball.Element.X]);

                // Y位置取得
                ball.y = int.Parse(split[(int)Ball.Element.Y]);

                // 成功フラグ
                ball.success = true;
            }
        }

        return ball;
    }
}
