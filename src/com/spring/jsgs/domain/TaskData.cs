/*
 * Plain holder for one task's dialogue texts, name, id, rewards, type code and state code; it has
 * no parsing of its own, and every public field starts at its default.
 */
namespace com.spring.jsgs.domain
{
    public class TaskData
    {
        public string acceptTalk;
        public string workTalk;
        public string finishTalk;

        public string taskName;
        public int taskId;
        public int taskExp;
        public int silver;
        public int gold; //元宝
        public int taskType; //任务类型，0，常规，1，主，2，师门
        public int taskState; //任务状态，0为可用，1为已经完成
        public object[] item;
        public object[] equipment;
        public object taskData;
        public object completeCondition;

        public TaskData()
        {
        }
    }
}
