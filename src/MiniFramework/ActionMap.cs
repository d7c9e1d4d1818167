using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace MiniFramework
{
    /// <summary>
    /// A level's story read from its config: entities by id, started from the start ids; each
    /// entity's act lists the ids that run after it.
    /// </summary>
    public class ActionMap
    {
        /// <summary> The story made by the last Load </summary>
        public static ActionMap Ins;
        public static bool isPlay;
        public static bool isEdit;
        /// <summary> Number of choices in the level </summary>
        public static int selectionCnt;
        /// <summary> Option index of the last pick </summary>
        public static int itemIndex;

        /// <summary> Animator state names of each role, for Role.Mark </summary>
        public Dictionary<string, Role.StateName> stateNameDic = new Dictionary<string, Role.StateName>();
        /// <summary> The choice shown last; ResetToMark shows it again </summary>
        public SelectAction currSelectAction;
        /// <summary> Ids started by the last pick </summary>
        public List<int> record;

        private Dictionary<int, EntityLogic> entities = new Dictionary<int, EntityLogic>();
        private List<int> start = new List<int>();
        private int shownCnt;

        public static void Load(string json)
        {
            JsonData jd = JsonMapper.ToObject(json);
            ActionMap map = new ActionMap();
            selectionCnt = 0;
            JsonData es = jd["entities"];
            for (int i = 0; i < es.Count; i++)
            {
                EntityLogic e;
                switch ((EntityTag)(int)es[i]["t"])
                {
                    case EntityTag.RoleAction:
                        e = JsonMapper.ToObject<RoleAction>(es[i].ToJson());
                        break;
                    case EntityTag.SelectAction:
                        e = JsonMapper.ToObject<SelectAction>(es[i].ToJson());
                        selectionCnt++;
                        break;
                    default:
                        e = JsonMapper.ToObject<EntityLogic>(es[i].ToJson());
                        break;
                }
                if (e.act == null)
                {
                    e.act = new List<int>();
                }
                map.entities[e.Id] = e;
            }
            for (int i = 0; i < jd["start"].Count; i++)
            {
                map.start.Add((int)jd["start"][i]);
            }
            if (jd.ContainsKey("states"))
            {
                foreach (string k in jd["states"].Keys)
                {
                    JsonData ss = jd["states"][k];
                    string[] states = new string[ss.Count];
                    for (int i = 0; i < ss.Count; i++)
                    {
                        states[i] = (string)ss[i];
                    }
                    map.stateNameDic[k] = new Role.StateName(k, states);
                }
            }
            Ins = map;
        }

        /// <summary>
        /// Starts the story from the start ids; the first choice shown gets ChooseId 0.
        /// </summary>
        public void RunAction()
        {
            isPlay = true;
            shownCnt = 0;
            currSelectAction = null;
            UserData.Single.ChooseId = 0;
            // A story starts at normal speed.
            MsgHandle.Instance.Dispatcher<bool>(Define.Msg.Speed, false);
            Action(start);
        }

        /// <summary>
        /// Runs each entity: a role action on its role, a choice (marks roles and camera, shows
        /// its icons), an option's outcome, or the level's end.
        /// </summary>
        public static void Action(List<int> ids)
        {
            for (int i = 0; i < ids.Count; i++)
            {
                EntityLogic e;
                if (Ins.entities.TryGetValue(ids[i], out e))
                {
                    Ins.Run(e);
                }
            }
        }

        private void Run(EntityLogic e)
        {
            switch (e.t)
            {
                case EntityTag.RoleAction:
                    Role.ActiveAction((RoleAction)e);
                    break;
                case EntityTag.SelectAction:
                    foreach (Role r in Roles())
                    {
                        r.Mark();
                    }
                    MapCamera.Ins.Mark();
                    UserData.Single.ChooseId = shownCnt++;
                    currSelectAction = (SelectAction)e;
                    MsgHandle.Instance.Dispatcher<string[]>(Define.Msg.SHOW_ACTION, currSelectAction.icons.Split(','));
                    break;
                case EntityTag.SelectOk:
                    UserData.Single.PassChoose(Map.currRoomId, UserData.Single.ChooseId);
                    MsgHandle.Instance.Dispatcher(Define.Msg.SELECT_OK);
                    Action(e.act);
                    break;
                case EntityTag.SelectError:
                    MsgHandle.Instance.Dispatcher(Define.Msg.SELECT_ERROR);
                    break;
                case EntityTag.LevelEnd:
                    isPlay = false;
                    // The story is over: back to normal speed.
                    MsgHandle.Instance.Dispatcher<bool>(Define.Msg.Speed, false);
                    MsgHandle.Instance.Dispatcher(Define.Msg.LEVEL_END);
                    break;
            }
        }

        /// <summary>
        /// Keeps the ids that a pick starts.
        /// </summary>
        public void BeginRecord(List<int> ids)
        {
            record = ids;
        }

        /// <summary>
        /// World position -> the position on the UI root (screen pixels from its centre).
        /// </summary>
        public Vector3 WorldPosToUiPos(Vector3 pos)
        {
            Vector3 vp = CameraController.Instanse.mycamera.WorldToViewportPoint(pos);
            return UIManager.UiRoot.position + new Vector3((vp.x - 0.5f) * Screen.width, (vp.y - 0.5f) * Screen.height, 0f);
        }

        /// <summary>
        /// Puts every role and the map camera back to the last choice's mark and shows that
        /// choice again.
        /// </summary>
        public void ResetToMark()
        {
            foreach (Role r in Roles())
            {
                r.ResetToMark();
            }
            MapCamera.Ins.ResetToMark();
            MsgHandle.Instance.Dispatcher(Define.Msg.RESET_MARK);
            MsgHandle.Instance.Dispatcher<string[]>(Define.Msg.SHOW_ACTION, currSelectAction.icons.Split(','));
        }

        private static Role[] Roles()
        {
            return Map.Ins.GetComponentsInChildren<Role>(true);
        }
    }
}
