/*
 * Drives one scripted object in a level. Each Role registers on Awake in a static dictionary keyed
 * by its GameObject name, and callers find it with TryGet or ActiveAction using RoleAction.k. An
 * action waits, switches the Animator bool and layer, plays sound, sets flip, speed and camera
 * scale, and starts a countdown. Update then moves the object, and optionally the camera, until
 * the countdown ends, then fires follow-up actions and hides the object or its particles.
 * ResetInit restores the Awake state, and Mark with ResetToMark saves and restores a checkpoint
 * that includes the animator state.
 */
using MiniFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 角色类
/// </summary>
public class Role : MonoBehaviour
{
    /// <summary> 字典：存储场景中所有角色 </summary>
    private static Dictionary<string, Role> roles;
    public static bool isGameing = false;
    /// <summary>
    /// The GameObject name: it is the registry key and the key into ActionMap.Ins.stateNameDic.
    /// </summary>
    private string id = string.Empty;
    public bool isActive = true; //初始化是否激活
    [HideInInspector]
    public bool isAddToDic = true;
    private Transform trs; //Unity中的Transform组件
    private string curAni = string.Empty; //当前动画的Key
    private Animator ani; //Unity中的Animator组件
    private EventAction ea;
    /// <summary> 持续时间 </summary>
    private float duration = -1f;
    /// <summary> 默认Layer </summary>
    public int aniDefaultLayer;
    /// <summary> 当前的Layer </summary>
    private int aniLayer;
    /// <summary> 移动速度 </summary>
    private Vector2 speed = Vector2.zero;
    private Vector2 cameraMoveScale = Vector2.zero;/// 相机移动速度缩放

    /// <summary>
    /// Action ids passed to ActionMap.Action when the duration runs out.
    /// </summary>
    private List<int> actions;
    /// <summary>
    /// Seconds at the start of the duration before movement begins. Both count down together, so
    /// the object moves for d minus mde.
    /// </summary>
    private float moveDelay;
    private RoleAction.DestroyType desType;
    private string tips = string.Empty;
    private Vector3 initPos = Vector3.zero;
    private Vector3 initScale = Vector3.zero;
    /// <summary>
    /// Effect ids started by this role; ClearLoopSounds stops them, and loop ones also stop once
    /// the role falls behind the camera.
    /// </summary>
    private List<int> loopSounds = new List<int>();
    private List<int> unloopSounds = new List<int>();
    private Vector3 offset = Vector3.zero;
    private Vector3 cameraOffset = Vector3.zero;
    private Vector3 cameraPos;
    /// <summary>
    /// -99 means emission was never lowered, so ResetParticle leaves the particle system alone.
    /// </summary>
    private float initRateOverTime = -99f;
    private RelifeData markItem;
    private void Awake()
    {
        trs = transform;
        id = trs.name;
        initPos = trs.localPosition;
        initScale = trs.localScale;
        ani = GetComponent<Animator>();
        if (ani != null)
        {
            curAni = "default";
            aniLayer = aniDefaultLayer;
            ani.SetLayerWeight(aniDefaultLayer, 1f);
        }
        ea = trs.GetComponent<EventAction>();

        if (roles == null)
        {
            roles = new Dictionary<string, Role>();
        }

        // The first object with a given name wins; later duplicates are not registered.
        if (!roles.ContainsKey(id) && isAddToDic)
        {
            isAddToDic = false;
            roles[id] = (this);
        }

        // Objects with isActive false hide right after registering; ActiveAction can show them
        // later.
        trs.gameObject.SetActive(isActive);
    }

    private void Update()
    {
        // Loop sounds stop once the role's world x is more than 20 left of the camera, e.g. camera
        // at x 30 and role at 9.
        if (loopSounds.Count > 0)
        {
            cameraPos = CameraController.Instanse.transform.position;
            if (trs.position.x < cameraPos.x - 20f)
            {
                ClearLoopSounds();
            }
        }

        // A duration of 0 or more means an action is running. E.g. d 2 and mde 0.5 hold still for
        // 0.5 s, then move speed per second for 1.5 s.
        if (duration >= 0f)
        {
            duration -= Time.deltaTime;
            if (moveDelay > 0f)
            {
                moveDelay -= Time.deltaTime;
            }
            else
            {
                offset = speed * Time.deltaTime;

                // The camera moves by the role's offset scaled per axis. E.g. speed (2,0) with cs
                // "0.5" moves the camera half as far along x.
                if (cameraMoveScale.x != 0 || cameraMoveScale.y != 0)///如果相机移动
                {
                    cameraOffset.x = offset.x * cameraMoveScale.x;
                    cameraOffset.y = offset.y * cameraMoveScale.y;

                    MapCamera.Ins.Follow(cameraOffset);
                }

                trs.localPosition += offset;
            }

            // Runs once, when the countdown crosses below zero. Follow-ups fire before the destroy
            // type; NONE keeps the object visible. The final call stops only loop sounds, so
            // one-shot effects finish.
            if (duration < 0f)
            {
                if (actions != null)
                {
                    ActionMap.Action(actions);
                }
                switch (desType)
                {
                    case RoleAction.DestroyType.DEFAULT:
                        ClearLoopSounds();
                        gameObject.SetActive(false);
                        break;
                    case RoleAction.DestroyType.PARTICLE:
                        HideParticle();
                        break;
                }
                ClearLoopSounds(false);
            }
        }
    }

    private void OnDestroy()
    {
        ClearLoopSounds();
    }

    public void PlayAction(RoleAction action)
    {
        if (ani == null)
        {
            ani = GetComponent<Animator>();
        }
        StartCoroutine(RunAction(action));
    }

    /// <summary>
    /// Waits de seconds first. It then zeroes the old layer and clears the old bool; "default" and
    /// "NONE" have no bool. An an of empty or "NONE" leaves no layer weighted.
    /// </summary>
    private IEnumerator RunAction(RoleAction action)
    {
        yield return new WaitForSeconds(action.de);
        if (null != ani)
        {
            ani.SetLayerWeight(aniLayer, 0);
            if (string.Empty != curAni && "NONE" != curAni && "default" != curAni)
            {
                ani.SetBool(curAni, false);
            }
            aniLayer = action.al;
            curAni = action.an;
            if (string.Empty != curAni && "NONE" != curAni)
            {
                ani.SetBool(curAni, true);
                ani.SetLayerWeight(aniLayer, 1);
            }
        }
        else
        {
            curAni = action.an;
        }
        if (string.Empty != action.au)
        {
            PlayAudio(action.au);
        }

        // "CustomAction" hands playback to EventAction, so the object needs that component.
        if ("CustomAction" == curAni)
        {
            ea.PlayAction();
        }


        // The flip is always relative to the Awake scale, so two flipped actions in a row do not
        // cancel out.
        trs.localScale = action.re ? new Vector3(-initScale.x, initScale.y, initScale.z) : initScale;
        actions = action.act;
        // A negative d leaves duration below zero, so Update neither moves the object nor runs
        // follow-ups or the destroy type.
        duration = action.d;
        moveDelay = action.mde;
        if (action.s != string.Empty)
        {
            // Speed is written as "x" or "x:y", e.g. "2:-1" gives (2, -1), with a dot for decimals
            // whatever the device's culture.
            string[] ss = action.s.Split(':');
            if (ss.Length > 1)
            {
                speed = new Vector2(float.Parse(ss[0], CultureInfo.InvariantCulture), float.Parse(ss[1], CultureInfo.InvariantCulture));
            }
            else
            {
                speed = new Vector2(float.Parse(ss[0], CultureInfo.InvariantCulture), 0f);
            }
        }
        else
        {
            speed = Vector2.zero;
        }


        // "x" scales only the x axis, e.g. "1" gives (1,0); "x:y" sets both axes.
        if (action.cs != string.Empty)///相机的移速
        {
            string[] ss = action.cs.Split(':');
            if (ss.Length == 1)
            {
                cameraMoveScale = Vector2.right * float.Parse(ss[0], CultureInfo.InvariantCulture);
            }
            else
            {
                cameraMoveScale = new Vector2(float.Parse(ss[0], CultureInfo.InvariantCulture),float.Parse(ss[1], CultureInfo.InvariantCulture));
            }
        }
        else
        {
            cameraMoveScale = Vector2.zero;
        }

        desType = action.dey; //摧毁类型
        tips = action.tip;
        if (action.sh)
        {
            CameraController.Instanse.Shake();//震屏
        }

        if (tips != string.Empty)
        {
            // The tip text opens a TalkView anchored to this transform.
            UIManager.OpenWindow<TalkView>(-1, null, tips, trs);
        }

    }

    /// <summary>
    /// StopAllCoroutines also cancels pending RunAction, Show and delayed audio coroutines.
    /// </summary>
    public void ResetInit()
    {
        StopAllCoroutines();
        trs.localPosition = initPos;
        trs.localScale = initScale;
        if (curAni != string.Empty && ani != null)
        {
            ani.SetBool(curAni, false);
        }

        if(ea != null)
        {
            ea.MyReset();
        }
        // Turning the object off, then back to isActive, re-runs the enable and disable handling
        // of its components before the default layer weight is applied again.
        gameObject.SetActive(false);
        curAni = string.Empty;
        duration = -1;
        actions = null;
        moveDelay = 0f;
        speed = Vector2.zero;
        cameraMoveScale = Vector2.zero;
        gameObject.SetActive(isActive);
        if (ani != null)
        {
            ani.SetLayerWeight(aniDefaultLayer, 1);
        }
        ResetParticle();
        ClearLoopSounds();
    }

    /// <summary>
    /// Takes "name" or "name:delay" and looks up "SFX:name". E.g. "door:0.5" plays SFX:door after
    /// 0.5 s. Unknown names are ignored, and each id is filed by its loop flag.
    /// </summary>
    public void PlayAudio(string auStr)
    {
        string[] ss = auStr.Split(':');
        string name = "SFX:" + ss[0];
        SoundTemplate audio;
        if (SoundTemplate.Dic().TryGetValue(name, out audio))
        {
            if (ss.Length > 1)
            {
                StartCoroutine(DelayPlayAudio(name, float.Parse(ss[1], CultureInfo.InvariantCulture), audio.IsLoop));
            }
            else
            {
                int soundId = Common.PlaySoundEffect(name);
                if (audio.IsLoop)
                {
                    loopSounds.Add(soundId);
                }
                else
                {
                    unloopSounds.Add(soundId);
                }
            }
        }
    }

    /// <summary>
    /// Sets the emission rate to zero so existing particles finish naturally; only the constant
    /// rate is kept for ResetParticle.
    /// </summary>
    private void HideParticle()
    {
        ParticleSystem ps = trs.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            ParticleSystem.EmissionModule em = ps.emission;
            initRateOverTime = ps.emission.rateOverTime.constant;
            em.rateOverTime = 0f;
        }
    }

    private void ResetParticle()
    {
        if (initRateOverTime == -99f)
            return;

        ParticleSystem ps = trs.GetComponent<ParticleSystem>();
        if (null != ps)
        {
            ParticleSystem.EmissionModule em = ps.emission;
            em.rateOverTime = initRateOverTime;
        }
    }

    /// <summary>
    /// Called with no argument, it stops both lists.
    /// </summary>
    public void ClearLoopSounds(bool isContainsUnloop = true)
    {
        if (loopSounds.Count > 0)
        {
            for (int i = 0; i < loopSounds.Count; i++)
            {
                Common.StopSoundEffect(loopSounds[i]);
            }
            loopSounds.Clear();
        }
        if (isContainsUnloop && unloopSounds.Count > 0)
        {
            for (int i = 0; i < unloopSounds.Count; i++)
            {
                Common.StopSoundEffect(unloopSounds[i]);
            }
            unloopSounds.Clear();
        }
    }

    /// <summary>
    /// 重置所有GameObject的初始状态
    /// </summary>
    public static void ResetAll()
    {
        if (roles != null)
        {
            foreach (Role item in roles.Values)
            {
                // Skips entries whose object has been destroyed but that are still in the
                // registry.
                if (null != item)
                {
                    item.ResetInit();
                }
            }
        }
    }

    /// <summary>
    /// 清空字典
    /// </summary>
    public static void ClearAll()
    {
        if (roles != null)
        {
            roles.Clear();
        }
    }

    /// <summary>
    /// 尝试获取
    /// </summary>
    public static bool TryGet(RoleAction a, out Role role)
    {
        // roles is null until the first Role wakes, so at least one Role must exist before
        // lookups.
        if (roles.TryGetValue(a.k, out role))
        {
            return true;
        }
        Debug.Log("not find the key:" + a.k);
        return false;
    }

    public static void ActiveAction(RoleAction a)
    {
        Role role = null;
        if (TryGet(a, out role))
        {
            if (!role.gameObject.activeSelf)
            {
                // An inactive role is moved to (1000,1000,1000) and activated; Show waits one
                // frame, then restores the position and plays the action.
                Vector3 pos = role.trs.localPosition;
                role.trs.localPosition = Vector3.one * 1000;
                role.gameObject.SetActive(true);
                role.StartCoroutine(role.Show(pos, a));

            }
            else
            {
                role.PlayAction(a);
            }
        }
    }

    /// <summary>
    /// Records position, scale and active flag. It also records the current Animator state and
    /// layer if the state matches a name listed for this id in stateNameDic; otherwise the state
    /// stays empty and ResetToMark leaves the Animator alone.
    /// </summary>
    public void Mark()
    {
        if (ea != null)
        {
            ea.Mark();
        }

        if (null != ani && gameObject.activeSelf)
        {
            if (ActionMap.Ins.stateNameDic.ContainsKey(id))
            {
                string[] ss = ActionMap.Ins.stateNameDic[id].states;
                AnimatorStateInfo info = ani.GetCurrentAnimatorStateInfo(aniLayer);
                for (int i = 0; i < ss.Length; i++)
                {
                    if (info.IsName(ss[i]))
                    {
                        markItem = new RelifeData(trs.localPosition, trs.localScale, ss[i], aniLayer, gameObject.activeSelf);
                        return;
                    }
                }
            }
            else
            {
                Debug.Log(string.Format("<color='red'>不能配置中发现动画状态信息，key：{0}</color>", id));
            }
        }

        markItem = new RelifeData(trs.localPosition, trs.localScale, string.Empty, aniLayer, gameObject.activeSelf);
    }

    public void ResetToMark()
    {
        if (null != markItem)
        {
            trs.localPosition = markItem.pos;
            trs.localScale = markItem.scale;
            // Replays the marked state from its start on the marked layer, and after 0.3 s zeroes
            // every other layer's weight.
            if (string.Empty != markItem.state && gameObject.activeSelf)
            {
                ani.SetBool(curAni, false);
                ani.SetLayerWeight(markItem.layer, 1);
                ani.Play(markItem.state, markItem.layer, 0f);
                StaticUtils.DelayToDo(this, 0.3f, () => {
                    for (int i = 0; i < ani.layerCount; i++)
                    {
                        if (i != markItem.layer)
                        {
                            ani.SetLayerWeight(i, 0);
                        }
                    }
                });
            }

            if (ea != null)
            {
                ea.ResetToMark();
            }

            // The active flag is applied last, after position, animation and EventAction are
            // restored.
            gameObject.SetActive(markItem.isActive);

        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    private IEnumerator Show(Vector3 pos, RoleAction a)
    {
        // One frame passes between activation and playing the action.
        yield return null;
        trs.localPosition = pos;
        PlayAction(a);
    }

    private IEnumerator DelayPlayAudio(string name, float delay, bool isLoop)
    {
        yield return new WaitForSeconds(delay);
        int soundId = Common.PlaySoundEffect(name);
        if (isLoop)
        {
            loopSounds.Add(soundId);
        }
        else
        {
            unloopSounds.Add(soundId);
        }
    }

    /// <summary>
    /// t advances at twice frame time, so the fade takes about time/2 seconds. E.g. time 1, start
    /// 0, end 1 reaches volume 0.5 after about 0.25 s.
    /// </summary>
    private IEnumerator AudioFade(int effId, float time, float startVol = 0, float endVol = 1)
    {
        float t = 0;
        float vol = 0;
        while (t <= time)
        {

            t += Time.deltaTime * 2f;
            vol = startVol + (endVol - startVol) * t / time;
            Common.SetSoundEffectVolume(effId, vol);
            yield return null;
        }
    }

    /// <summary>
    /// 状态名称类
    /// </summary>
    public class StateName
    {
        /// <summary>
        /// Animator state names that Mark checks for one role id.
        /// </summary>
        public string[] states;
        public string id = string.Empty;
        public StateName(string id, string[] states)
        {
            this.id = id;
            this.states = states;
        }
    }

    /// <summary>
    /// Snapshot written by Mark and read by ResetToMark.
    /// </summary>
    private class RelifeData
    {
        public Vector3 pos;
        public Vector3 scale;
        public string state;
        public int layer;
        public bool isActive;
        public RelifeData(Vector3 p,Vector3 sca, string s, int l,bool active)
        {
            pos = p;
            scale = sca;
            state = s;
            layer = l;
            isActive = active;
        }
    }

}
