/*
 * Holds compile-time feature switches as constants, and every switch shown is false, so any code
 * that tests them sees its feature turned off.
 */
namespace VelviTra
{
    public class CONFG
    {
        // RTS/CTSフロー制御のON/OFF切替
        // 2017-10-05 時期尚早のため一旦やめる
        public const bool ENABLE_LINE_CONVERTER_CONTROL = false;

        // ファイル名の時刻表記のON/OFF切替
        // 2018-03-03 保留
        public const bool ENABLE_DATETIME_FILENAME = false;

        // ファイル総数が満タンの際の,
        // 自動消去機能のON/OFF切替
        // 2018-11-13 保留
        public const bool ENABLE_AUTOERASE = false;
    }
}
