/*
 * DateChange and DateCompare both go through TryParseDate, which tries a general invariant-culture
 * parse before the Chinese year-month-day forms. The three size methods share the half-angle
 * tangent, so GetDistanceByAngleAndPixel inverts GetPixelByDistanceAndAngle.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 通用工具：日期转换与比较、MD5、性别编码、密码遮挡、按视距和视角计算图像大小。
/// </summary>
public static class Tools
{
    /// <summary>
    /// 画布上每个世界单位对应的像素数（Unity 默认的 Pixels Per Unit）
    /// </summary>
    public const float PixelsPerUnit = 100f;

    /// <summary>
    /// 提示框文字
    /// </summary>
    public static class Log
    {
        public const string NetFailed = "网络连接失败，请检查网络后重试";
        public const string logFailed = "登录失败，用户名或密码错误";
        public const string notFillUserInfo = "请填写完整的用户信息";
        public const string sexError = "性别只能填写“男”或“女”";
        public const string RegisterFailed = "注册失败，请重试";
        public const string IsChnagePass = "确定要修改密码吗？";
        public const string PassDifferent = "两次输入的新密码不一致";
        public const string OldPassFailed = "原密码错误";
        public const string EndDateFailed = "结束日期不能早于开始日期";
        public const string DateIsBlank = "请选择开始日期和结束日期";
    }

    /// <summary>
    /// 输入检查
    /// </summary>
    public static class Rule
    {
        /// <summary>
        /// 没有填写（null、空或只有空白）时为 true
        /// </summary>
        public static bool IsBlank(string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// 只有 "男" 或 "女" 是合法的性别
        /// </summary>
        public static bool JudgeSex(string sex)
        {
            if (sex == null)
            {
                return false;
            }
            // The input is trimmed first, so surrounding spaces from input fields still pass.
            sex = sex.Trim();
            return sex == "男" || sex == "女";
        }
    }

    /// <summary>
    /// 与密码同样长度的 *，null 为空串
    /// </summary>
    public static string StrToStar(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        return new string('*', str.Length);
    }

    /// <summary>
    /// 把日历或服务器给出的日期统一成 "yyyy-MM-dd"；空串为空串，认不出的原样返回。
    /// 带时区的时间取它自己时区里的日期。
    /// </summary>
    public static string DateChange(string date)
    {
        DateTime dateTime;
        if (string.IsNullOrWhiteSpace(date))
        {
            return string.Empty;
        }
        if (!TryParseDate(date, out dateTime))
        {
            return date;
        }
        return dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 开始日期不晚于结束日期时为 true；有一个认不出时为 false
    /// </summary>
    public static bool DateCompare(string start, string end)
    {
        DateTime startTime, endTime;
        if (!TryParseDate(start, out startTime) || !TryParseDate(end, out endTime))
        {
            return false;
        }
        // Equal dates count as in order. Both values are the wall-clock times from TryParseDate,
        // with any offsets dropped.
        return DateTime.Compare(startTime, endTime) <= 0;
    }

    static bool TryParseDate(string date, out DateTime dateTime)
    {
        dateTime = DateTime.MinValue;
        // Blank input fails here, so DateCompare returns false if either date is missing.
        if (string.IsNullOrWhiteSpace(date))
        {
            return false;
        }
        date = date.Trim();
        DateTimeOffset offset;
        // AssumeUniversal affects only strings without an offset. Taking offset.DateTime keeps the
        // clock time as written instead of converting it.
        if (DateTimeOffset.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AllowWhiteSpaces, out offset))
        {
            dateTime = offset.DateTime;
            return true;
        }
        // These forms are reached only when the general parse fails. They accept the 年月日 form
        // alone or followed by H:mm or H:mm:ss.
        string[] chineseFormats = { "yyyy年M月d日", "yyyy年M月d日 H:mm:ss", "yyyy年M月d日 H:mm" };
        return DateTime.TryParseExact(date, chineseFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dateTime);
    }

    /// <summary>
    /// 字符串 UTF-8 字节的 MD5，32 位小写十六进制
    /// </summary>
    public static string GetMD5(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            // A null string hashes like the empty string instead of throwing.
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                // x2 gives two lower-case hex digits per byte, so 16 bytes make 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 性别转接口编码（GB/T 2261.1）："男" → "1"，"女" → "2"，其他 → "0"（未知）
    /// </summary>
    public static string GetSexIntStr(string sex)
    {
        // Null and unmatched values, after trimming, fall to the default code.
        switch (sex == null ? null : sex.Trim())
        {
            case "男":
                return "1";
            case "女":
                return "2";
            default:
                return "0";
        }
    }

    /// <summary>
    /// 接口编码转性别："1" → "男"，"2" → "女"，其他为空串
    /// </summary>
    public static string GetSexStr(string sexCode)
    {
        switch (sexCode == null ? null : sexCode.Trim())
        {
            case "1":
                return "男";
            case "2":
                return "女";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 在视距 distance 处张开视角 angle（度）的图像边长：2 × distance × tan(angle / 2)
    /// </summary>
    public static float GetImageSizeByDistanceAndAngle(float distance, float angle)
    {
        // angle * PI / 360 is half the angle in radians. For example, distance 5 and angle 90 give
        // 2 × 5 × tan 45° = 10.
        return 2f * distance * Mathf.Tan(angle * Mathf.PI / 360f);
    }

    /// <summary>
    /// 同一图像边长换算成像素（PixelsPerUnit 像素每单位）
    /// </summary>
    public static float GetPixelByDistanceAndAngle(float distance, float angle)
    {
        // The same example gives 10 × 100 = 1000 pixels.
        return GetImageSizeByDistanceAndAngle(distance, angle) * PixelsPerUnit;
    }

    /// <summary>
    /// 反算：边长为 pixel 像素的图像张开视角 angle（度）时的视距
    /// </summary>
    public static float GetDistanceByAngleAndPixel(float angle, float pixel)
    {
        // This inverts the size formula: angle 90 and 1000 pixels give 1000 / 100 / 2 = 5. Angle 0
        // makes the divisor 0, so the float result is infinity.
        return pixel / PixelsPerUnit / (2f * Mathf.Tan(angle * Mathf.PI / 360f));
    }
}
