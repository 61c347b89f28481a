/*
 * Turns an error code, plus the exception that caused it, into the title, text and retry hint
 * shown to the user. The title is the numeric code, followed by the HTTP status when the exception
 * is a WebException that carried a response, or by a no-status note when it carried none. Seven
 * codes are marked as likely to succeed on retry.
 */
using System;
using System.Net;

namespace Launcher
{
    /// <summary>
    /// Values count from 0 in declaration order, and the title shows that number (JSON is 8).
    /// Inserting or reordering members changes the numbers users see.
    /// </summary>
    public enum ERROR_CODE
    {
        INTERNET,
        INTERNET_DISCONNECT,
        FILESAVE,
        IOERROR,
        FILE_IN_USE,
        INSTALLCHECK,
        MD5,
        AVAILABLEFREESPACE,
        JSON,
        ARCHIVE_BROKEN,
        PATH_TOO_LONG,
        DIR_NOT_FOUND,
        DRIVE_NOT_FOUND,
        CANCELED,
        SECURITY,
        CHECKANTICHEAT,
        NOADMIN,
    }

    public class UserMessage
    {
        public string Title = string.Empty;
        public string Description = string.Empty;
        //再試行で直る見込みがあるか
        public bool LikelyFixableByRetry;
        public ERROR_CODE Code;
    }

    public static class UserMessageFactory
    {
        public static UserMessage Create(ERROR_CODE code, Exception? ex, Context context)
        {
            // For JSON this is ERROR_ERRORCODE followed by 8. A null exception, or one that is not
            // a WebException, leaves the title at this.
            string title = CONST_MESSAGE.ERROR_ERRORCODE + (int)code;
            if (ex is WebException we)
            {
                // A 404 response appends ERROR_RESPONSE and 404. A WebException with no response,
                // such as one built from a message alone, appends ERROR_NOSTATUSCODE.
                title += " " + (we.Response is HttpWebResponse response
                    ? CONST_MESSAGE.ERROR_RESPONSE + " " + (int)response.StatusCode
                    : CONST_MESSAGE.ERROR_NOSTATUSCODE);
            }

            return new UserMessage
            {
                Title = title,
                Description = Description(code),
                LikelyFixableByRetry = code
                    is ERROR_CODE.INTERNET
                    or ERROR_CODE.INTERNET_DISCONNECT
                    or ERROR_CODE.FILESAVE
                    or ERROR_CODE.IOERROR
                    or ERROR_CODE.FILE_IN_USE
                    or ERROR_CODE.DIR_NOT_FOUND
                    or ERROR_CODE.DRIVE_NOT_FOUND,
                Code = code,
            };
        }

        /// <summary>
        /// The discard arm covers NOADMIN and any value outside the enum, such as an integer cast
        /// to ERROR_CODE. The inline texts for FILE_IN_USE, DIR_NOT_FOUND and DRIVE_NOT_FOUND end
        /// by asking whether to retry, which matches their LikelyFixableByRetry flag.
        /// </summary>
        static string Description(ERROR_CODE code)
        {
            return code switch
            {
                ERROR_CODE.INTERNET => CONST_MESSAGE.ERROR_INTERNET,
                ERROR_CODE.INTERNET_DISCONNECT => CONST_MESSAGE.ERROR_INTERNET_DISCONNECT,
                ERROR_CODE.FILESAVE => CONST_MESSAGE.ERROR_FILESAVE,
                ERROR_CODE.IOERROR => CONST_MESSAGE.ERROR_IOERROR,
                ERROR_CODE.FILE_IN_USE => "ファイルが他のプログラムで使用中です。\nゲームが起動中の場合は終了してください。\n再試行しますか？",
                ERROR_CODE.INSTALLCHECK => CONST_MESSAGE.ERROR_INSTALLCHECK,
                ERROR_CODE.MD5 => CONST_MESSAGE.ERROR_MD5,
                ERROR_CODE.AVAILABLEFREESPACE => CONST_MESSAGE.ERROR_AVAILABLEFREESPACE,
                ERROR_CODE.JSON => CONST_MESSAGE.ERROR_JSON,
                ERROR_CODE.ARCHIVE_BROKEN => "ダウンロードしたアーカイブが破損しています。\n再ダウンロードします。",
                ERROR_CODE.PATH_TOO_LONG => "インストール先のパスが長すぎます。\nインストール先を変更してください。",
                ERROR_CODE.DIR_NOT_FOUND => "フォルダが見つかりません。\nインストール先をご確認ください。\n再試行しますか？",
                ERROR_CODE.DRIVE_NOT_FOUND => "ドライブが見つかりません。\nインストール先のドライブをご確認ください。\n再試行しますか？",
                ERROR_CODE.CANCELED => "通信がタイムアウトしたため処理を中断しました。\nアップデートを中止します。",
                ERROR_CODE.SECURITY => "ファイルへのアクセスが許可されていません。\nインストール先をご確認ください。",
                ERROR_CODE.CHECKANTICHEAT => CONST_MESSAGE.ERROR_CHECKANTICHEAT,
                _ => CONST_MESSAGE.ERROR_NOADMIN,
            };
        }
    }
}
