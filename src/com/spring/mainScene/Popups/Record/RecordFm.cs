/*
 * Fills the record popup with the player's lifetime statistics from mySelfData.talentData. Start
 * fills the labels once and then registers setData as a player-data listener, which OnDestroy
 * removes. Each call rebuilds every sentence and assigns a label only when its text changed,
 * except the two reputation labels, which are always written. ConvertTime turns the server's
 * millisecond timestamps into local dates for the last-kill lines, and getMastername supplies the
 * sect name for the senior-disciple line.
 */
using UnityEngine;
using com.spring.jsgs.domain;
using System.Collections.Generic;
using System;

namespace com.spring.mainScene.Popups.Record
{
	public class RecordFm : MonoBehaviour 
	{
		#region L1_label
		public UILabel L1_Label1;
		public UILabel L1_Label2;
		public UILabel L1_Label3;
		public UILabel L1_Label4;
		#endregion
		
		/// <summary>
		///  总共奋斗成果 
		/// </summary>
		#region L2_label
		public UILabel L2_Label2;
		public UILabel L2_Label3;
		public UILabel L2_Label4;
		#endregion
		
		/// <summary>
		///  英雄堂 
		/// </summary>
		#region L3_label
		public UILabel L3_Label2;
		public UILabel L3_Label3;
		public UILabel L3_Label4;
		public UILabel L3_Label5;

		/// <summary>
		/// 朝廷声望
		/// </summary>
		public UILabel chaotingLabel;
		/// <summary>
		/// 江湖声望
		/// </summary>
		public UILabel jianghuLabel;
		#endregion

		/// <summary>
		/// Filled on the first setData call. getMastername reads it, so it must be set before that
		/// lookup runs.
		/// </summary>
		List<MasterData> masterList;

		public void setData()
		{
			PlayerData mySelf = DataCache.playerData.mySelfData;
			if (masterList == null)
			{
				masterList = DataCache.masterList.masterList; 
			}
			string l1Label1 = "[000000]您目前为止总共杀死[ff3333] "+ mySelf.talentData.killCount+" [-]个目标，其中有[ff3333] "+mySelf.talentData.pkCount+" [-]个为其他玩家";
			// A time of 0 or less means no such event, and the fallback text is shown instead of a
			// date.
			string lastPkDate =( mySelf.talentData.lastPkTime>0? ConvertTime (mySelf.talentData.lastPkTime).ToString ("yyyy-MM-dd"):"无");
			string l1Label2="[000000]您上次杀死的玩家是[4169e1]【" +mySelf.talentData.lastPk+"】[-]。  时间："+lastPkDate;
			string l1Label3 = "[000000]您目前为止总共死过[ff3333] "+mySelf.talentData.killedCount+" [-]次，其中[ff3333] "+mySelf.talentData.pkedCount+" [-]次是被其他玩家杀死";
			string lastPkedDate = (mySelf.talentData.lastPkedTime >0? ConvertTime (mySelf.talentData.lastPkedTime).ToString ("yyyy-MM-dd"):"无");
			string l1Label4 = "[000000]您上次是被[ff3333]【"+mySelf.talentData.lastPked+"】[-]杀死的。  时间："+lastPkedDate;
			
			
			string l2Label1 = "[000000]共完成[ff6100] "+mySelf.talentData.totalDailyTaskCount+" [-]次任务。";
			string l2Label2 = "[000000]总共参与了[ff6100] "+mySelf.talentData.totalLianwuCount+" [-]次练武场比武，其中赢了[ff6100] "+mySelf.talentData.totalLianwuWinCount+" [-]场";
			string l2Label3 = "[000000]总共参与了[ff6100] "+mySelf.talentData.totalXiangyangCount+" [-]次襄阳保卫战，其中[ff6100] "+mySelf.talentData.totalXiangyangWinCount+" [-]次杀死蒙古主帅";
			

			string l3Laebl2 =  "[000000]当过[ffff00] "+mySelf.talentData.totalShixiongCount+" [-]次"+getMastername(mySelf.menpaiId)+ "大师兄。";
			string l3Label3 = "[000000]当过[ffff00] "+mySelf.talentData.totalMengzhuCount+" [-]次武林盟主。";
			string l3Label4 = "[000000]当过[ffff00] "+mySelf.talentData.totalShangshanCount+" [-]次赏善使者，[ffff00] "+mySelf.talentData.totalFaecount+" [-]次罚恶使者";
			string l3Label5 = "[000000]在华山论剑中[ffff00] "+mySelf.talentData.totalJsgsCount+" [-]次赢得绝世高手";

			if (l1Label1 != L1_Label1.text)
			{
				L1_Label1.text = l1Label1;
			}
			if (l1Label2 != L1_Label2.text)
			{
				L1_Label2.text = l1Label2;
			}
			if (l1Label3 != L1_Label3.text)
			{
				L1_Label3.text = l1Label3;
			}
			if (l1Label4 != L1_Label4.text)
			{
				L1_Label4.text = l1Label4;
			}
			// The L2 strings are numbered one lower than their labels: l2Label1 goes to L2_Label2,
			// l2Label2 to L2_Label3, and so on.
			if (l2Label1 != L2_Label2.text)
			{
				L2_Label2.text = l2Label1;
			}
			if (l2Label2 != L2_Label3.text)
			{
				L2_Label3.text = l2Label2;
			}
			if (l2Label3 != L2_Label4.text)
			{
				L2_Label4.text = l2Label3;
			}
			if (l3Laebl2 != L3_Label2.text)
			{
				L3_Label2.text = l3Laebl2;
			}
			if (l3Label3 != L3_Label3.text)
			{
				L3_Label3.text = l3Label3;
			}
			if (l3Label4 != L3_Label4.text)
			{
				L3_Label4.text = l3Label4;
			}
			if (l3Label5 != L3_Label5.text)
			{
				L3_Label5.text = l3Label5;
			}
			chaotingLabel.text = "朝廷声望：" + mySelf.chaotingSW;
			jianghuLabel.text = "江湖声望：" + mySelf.worldSW;
		}


		void Start ()
		{
			setData ();
            DataCache.playerData.addListener (setData);
		}

		void OnDestroy()
		{
			DataCache.playerData.removeListener (setData);
		}


        /// <summary>
        /// 时间转换
        /// </summary>
        /// <returns>The time.</returns>
        /// <param name="milliTime">Milli time.</param>
        public DateTime ConvertTime(long milliTime)
        {
            // Milliseconds since the 1970 epoch times 10000 give ticks of 100 ns, and the local
            // UTC offset is added using only its whole-hour part. For 86400000 ms at UTC+8 the
            // result is the epoch plus one day and eight hours; an offset of +5:30 adds only five
            // hours.
            long timeTricks = new DateTime(1970, 1, 1).Ticks + milliTime * 10000 + TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours * 3600 * 10000000L;
            return new DateTime(timeTricks);
        }

        /// <summary>
        /// 查询门派名称
        /// </summary>
        /// <returns>The mastername.</returns>
        /// <param name="id">Identifier.</param>
        private string getMastername(long id)
        {
            // Searches linearly by id and returns the first match. When the player's sect id
            // matches no entry, the fallback text is returned.
            for (int i = 0; i < masterList.Count; i++)
            {
                if (id == masterList[i].id)
                {
                    return masterList[i].name;
                }
            }
            return "没门派";
        }
	}
}
