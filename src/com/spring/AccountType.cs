/*
 * Enumerates five account kinds, Spring through UC, numbered zero to four in order.
 */
using com.spring;
using com.spring.jsgs.domain;
using com.spring.jsgs.loginScene;
using com.spring.jsgs.socket;

namespace com.spring
{
    public enum AccountType
    {
        Spring,
        QQ,
        Sina,
        Qihoo,
        UC
    }
}
