/*
 * Holds the game's fixed limits, relative web paths and store links as compile-time constants,
 * plus two computed properties; nothing here keeps state, and AssetBundlePath is rebuilt from
 * FileAccessor.StoragePath on every read.
 */
using UnityEngine;

namespace LantaTec
{
    public class Constant
    {
        /// <summary>
        /// Stat caps are four digits (9999), except MAX_MOVE, which is three digits (999).
        /// </summary>
        public const int MAX_HP = 9999;                                         // 最大HP
        public const int MAX_ATTACK = 9999;                                     // 最大攻撃力
        public const int MAX_DEFENSE = 9999;                                    // 最大防御力
        public const int MAX_EVADE = 9999;                                      // 最大回避
        public const int MAX_HIT = 9999;                                        // 最大命中
        public const int MAX_MOVE = 999;                                        // 最大移動
        public const int MAX_LOADSPEED = 9999;                                  // 最大装填
            
        public const int MAX_PLATOON = 5;                                       // プラトーン編成上限数
        public const int MAX_TEAM = 5;                                          // チーム編成上限数

        /// <summary>
        /// This is a fixed-point ratio scaled by 10000, so 15000 would mean 1.5 and 5000 would mean
        /// 0.5.
        /// </summary>
        public const int SKILL_EXP_SAME_CHARA_RATIO = 10000;                    // スキル経験値の同一乗員補正 10000=1.0

        /// <summary>
        /// Game currency is capped at nine digits and paid currency at seven.
        /// </summary>
        public const int LIMIT_GAME_MONEY = 999999999;                             // ゲーム通貨保持上限値
        public const int LIMIT_VIRTUAL_MONEY = 9999999;                         // 課金通貨保持上限値
        
        /// <summary>
        /// These are relative paths ending in a slash; none of them carries a scheme or a host.
        /// </summary>
        public const string URL_HELP = "resource/help/";                        // ヘルプページURL
        public const string URL_INFO = "info/Index/";                           // インフォメーションページURL
        public const string URL_TRANSFER = "resource/transfer/";                // 機体転送ページURL
        public const string URL_SUPPORT = "support/Support/";                   // サポートページURL
        public const string URL_SCTL = "resource/sctl/";                        // 特定商取引法URL
        public const string URL_LAW = "resource/law/";                          // 利用規約URL
        public const string URL_RARERATE = "resource/rarerate/";                // 封入確率URL
        public const string URL_FOX = "resource/fox/";                          // 不正検知システムURL

        public const string URL_SERIALCODE = "zalvanor/SerialCode/";                // シリアルコードURL

        public static string AssetBundlePath
        {
            // The path is built on each read, so a change to FileAccessor.StoragePath shows up at
            // once; a storage path of /root gives /root/Cache/ with a trailing slash.
            get { return FileAccessor.StoragePath + "/Cache/"; }
        }

        public const string publicKey = "YOUR_STORE_PUBLIC_KEY";

        public static string AppStoreUrl
        {
            // This returns the Play Store link on every platform; IosPageUrl is not read here.
            get { return AndoirdPageUrl; }
        }
        
        public const string FacebookPageUrl = "https://www.facebook.com/examplegamepage/";
        public const string AndoirdPageUrl = "https://play.google.com/store/apps/details?id=com.example.game";
        public const string IosPageUrl = "https://itunes.apple.com/app/idYOUR_APP_ID";
        public const string IntroductionPageUrl = "http://www.publisher.example/event/people.html#open";
    }
}
