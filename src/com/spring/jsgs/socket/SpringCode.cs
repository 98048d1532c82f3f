/*
 * Result codes held as 16-bit signed values: zero is success, negatives are general failures, and
 * positives are specific account, verification, binding and posting errors, each with a Chinese
 * Description attribute giving its display text.
 */
namespace com.spring.jsgs.socket
{
    /// <summary>
    /// Backed by short, so each code fits in two bytes.
    /// </summary>
    public enum SpringCode : short
    {
        /// <summary>
        /// None of the negative codes, nor Ok, carries a Description attribute.
        /// </summary>
        UnknownError = -4,
        InvalidSignature = -3,
        InvalidParameter = -2,
        OperationNotSupported = -1,
        Ok = 0,
        /// <summary>
        /// The text is a System.ComponentModel.DescriptionAttribute, found by reflecting on the
        /// enum field.
        /// </summary>
        [System.ComponentModel.Description("用户名已存在")]
        DuplicateUserName = 1,
        [System.ComponentModel.Description("已存在与该电子邮件地址对应的用户名")]
        DuplicateEmail = 2,
        [System.ComponentModel.Description("提供的密码无效")]
        InvalidPassword = 3,
        [System.ComponentModel.Description("提供的电子邮件地址无效")]
        InvalidEmail = 4,
        [System.ComponentModel.Description("提供的密码取回答案无效")]
        InvalidAnswer = 5,
        [System.ComponentModel.Description("提供的密码取回问题无效")]
        InvalidQuestion = 6,
        [System.ComponentModel.Description("提供的用户名无效")]
        InvalidUserName = 7,
        [System.ComponentModel.Description("身份验证提供程序返回了错误")]
        ProviderError = 8,
        [System.ComponentModel.Description("已取消用户创建请求")]
        UserRejected = 9,
        [System.ComponentModel.Description("因被锁定而无法进行验证")]
        IsLockedOut = 10,
        [System.ComponentModel.Description("因被锁定而无法进行验证")]
        InvalidToken=11,
        [System.ComponentModel.Description("提供的用户编号无效")]
        InvalidUserKey = 12,
        [System.ComponentModel.Description("提供的验证码无效")]
        InvalidCode = 13,
        [System.ComponentModel.Description("提供的内容超过有效期")]
        TimeOut = 14,
        [System.ComponentModel.Description("提供的电话号码无效")]
        InvalidPhone = 15,
        /// <summary>
        /// The text says this account is not bound to this device.
        /// </summary>
        [System.ComponentModel.Description("该账号未绑定此设备")]
        InvalidDevice = 16,
        [System.ComponentModel.Description("已存在与该用户名对应的设备码")]
        DuplicateDevice = 17,
        [System.ComponentModel.Description("提供的电子邮件地址未绑定")]
        UnBindEmail = 18,
        [System.ComponentModel.Description("提供的电话号码未绑定")]
        UnBindPhone = 19,
        /// <summary>
        /// The text requires a subject of at least five Chinese characters.
        /// </summary>
        [System.ComponentModel.Description("提供的主题无效,最少5个汉字")]
        InvalidSubject = 20,
        /// <summary>
        /// The text requires content of at least ten Chinese characters.
        /// </summary>
        [System.ComponentModel.Description("提供的内容无效,最少10个汉字")]
        InvalidMessage = 21,
        [System.ComponentModel.Description("已存在该主题")]
        DuplicateSubject = 22,
        [System.ComponentModel.Description("超过验证码使用次数限制")]
        LimitSecurity = 23,
        /// <summary>
        /// Codes 24 to 27 separate rebinding the same phone or email from an account already
        /// holding a different one.
        /// </summary>
        [System.ComponentModel.Description("该账号已绑定此手机，无须重复绑定")]
        PhoneBound = 24,
        [System.ComponentModel.Description("该账号已绑定此邮箱，无须重复绑定")]
        EmailBound = 25,
        [System.ComponentModel.Description("该账号已绑定其他手机")]
        OtherPhoneBound = 26,
        [System.ComponentModel.Description("该账号已绑定其他邮箱")]
        OtherEmailBound = 27,
    }
}
