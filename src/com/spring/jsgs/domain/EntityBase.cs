using UnityEngine;

namespace com.spring.jsgs.domain
{
    /// <summary>
    /// imgId here is a string defaulting to empty, unlike the int imgId in CharacterData and
    /// NPCModelData.
    /// </summary>
    public class EntityBase
    {
        /// <summary>
        /// 对象id
        /// </summary>
        public long entityId;
        /// <summary>
        /// 种族Id
        /// </summary>
        public long kindId;

        /// <summary>
        /// 种族或名字
        /// </summary>
        public string kindName;
        /// <summary>
        /// 表中的图片ID
        /// </summary>
        public string imgId = string.Empty;
        /// <summary>
        /// 类型
        /// </summary>
        public EntityType entityType;
        /// <summary>
        /// 对象按钮
        /// </summary>
        public GameObject entityBtn;
    }
}
