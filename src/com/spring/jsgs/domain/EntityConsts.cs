
/*
 * Byte-backed enums for entity status, interaction kind, attack outcome and entity kind, so each
 * value is stored in one byte.
 */
namespace com.spring.jsgs.domain
{
    /// <summary>
    /// 实体状态
    /// </summary>
    public enum EntityStatus : byte
    {
        Alive, Faint, Died, Fighting
    }

    public enum EntityMutualType : byte
    {
        /// <summary>
        /// Null is zero, the default value, so an unset interaction reads as Null.
        /// </summary>
        Null, Kill, Challenge, Learn, Attack, TakeUp, Business, Exchange, Learning,
        Entrust, Dialog, GetWeapon, BuyPlayer, SellPlayer, LifeHealPlayer, ExchangePackage
    }

    /// <summary>
    /// 攻击结果
    /// </summary>
    public enum AttackResults : byte
    {
        Null, Damage, Dodge, Parry, Killed, Stunned, WasDefeated
    }

    /// <summary>
    /// 实体类型
    /// </summary>
    public enum EntityType : byte
    {
        Humanity, Beast, Animal, Bird, Snake, Madman, Mirror, Goods, Other
    }
}
