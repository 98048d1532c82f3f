/*
 * Holds a skill record parsed from JSON: id, type, skill id and level. parse fills only the keys
 * that are present, then calls dispath from the DataBase base class once all fields are set.
 */
using System;
using SimpleJson;
using com.spring.jsgs.domain;


namespace com.spring.mainScene.Popups.Shop
{
    /**
	 *武功临时类
	 **/
    public class SkillTemp : DataBase
    {
        public long id;
        public string type;
        public int skillId;
        public int level;

        public void parse(JsonObject data)
        {
            if (data.ContainsKey("id"))
            {
                this.id = Convert.ToInt64(data["id"]);
            }
            if (data.ContainsKey("type"))
            {
                this.type = Convert.ToString(data["type"]);
            }
            if (data.ContainsKey("skillId"))
            {
                this.skillId = Convert.ToInt32(data["skillId"]);
            }
            if (data.ContainsKey("level"))
            {
                this.level = Convert.ToInt32(data["level"]);
            }
            // Called after all fields are assigned, so whatever dispath triggers sees the complete
            // record.
            this.dispath();
        }
    }
}
