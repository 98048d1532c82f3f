/*
 * Enums naming player input events, such as click, drag and shake, and sound play modes.
 */
using System;
using System.Collections.Generic;

namespace garnotix.units
{
    /// <summary>
    /// 玩家操作产生的事件类型
    /// </summary>
    public enum EventMessageType
    {
        onClick, onDoubleClick, onDrag, onKeyPress, onShake
    }

    public enum SoundPlayType
    {
        List, Random, Index
    }
}
