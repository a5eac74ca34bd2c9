/*
 * Runs a town worker that repeatedly delivers gold, jewels or wood on a timer. Init sets the Spine
 * skeleton, the worker type and the reward icon, then starts the Idle animation and the first
 * timer after short delays. GetItem reschedules itself every 0.5 s. On each pass it can use up
 * speed-boost time, and once _curTime reaches _endTime it grants the reward, sets the next
 * _endTime and keeps polling. The reward is animated flying to the currency bar when the worker is
 * visible, and is granted directly otherwise. UserData._workerSpeed is shared by all workers: it
 * halves the delivery interval and doubles the animation speed.
 */
using DG.Tweening;
using MovementEffects;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Worker : MonoBehaviour
{
    public int _no;
    public SkeletonAnimation _spineWorker;
    public Transform _iconGetItem;           // 얻은 재화
    public CanvasGroup _cgGetItem;
    public Text _txtGetCnt;

    public string _indexName;
    public eWorkerType _workerType;

    /// <summary>
    /// _curTime is sampled at the start of each GetItem pass, and delivery happens once it reaches
    /// _endTime; both are Unix seconds.
    /// </summary>
    public int _curTime;
    public int _endTime;

    /// <summary>
    /// When true, each GetItem pass can use up a unit of the shared speed boost; _endT spaces these
    /// uses one second apart.
    /// </summary>
    public bool _speedCheck;

    private int _startT;
    private int _endT;

    /// <summary>
    /// Plays the Spine animation at double speed while any speed boost remains.
    /// </summary>
    public void Speedx2()
    {
        if (UserData._workerSpeed != 0)
        {
            _spineWorker.timeScale = 2.0f;
        }
        else
        {
            _spineWorker.timeScale = 1.0f;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void OnDisable()
    {
        Timing.KillCoroutines();
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines();
    }

    /// <summary>
    /// Showing is delayed by a random 0.01–0.1 s so that several workers do not appear in the same
    /// frame. Hiding is immediate.
    /// </summary>
    public void SetActiveWorker(bool active)
    {
        _cgGetItem.gameObject.SetActive(active);

        if (active == true)
        {
            Util.CallFuncAfterTime(UnityEngine.Random.Range(0.01f, 0.1f), () =>
            {
                if (_spineWorker.gameObject != null)
                    _spineWorker.gameObject.SetActive(active);
            }, this);
        }
        else
        {
            if (_spineWorker.gameObject != null)
                _spineWorker.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Each pass waits 0.5 s and then calls GetItem again from inside the callback, so polling goes
    /// on until the callback stops being invoked.
    /// </summary>
    void GetItem()
    {
        _curTime = Util.GetUnixTime();
        Util.CallFuncAfterTime(0.5f, () =>
        {
            if (_speedCheck == true)
            {
                // Uses one boost unit when a second has passed since the last use, or on the first
                // use when _endT is 0, and saves the count. Once the count drops below 0 it is
                // clamped to 0 and boost tracking stops. For example, a count of 2 becomes 1, then
                // 0, then -1, which is clamped to 0.
                if (Util.GetUnixTime() >= _endT || _endT == 0)
                {
                    UserData._workerSpeed--;             // 워커 스피드 수량 빼주기
                    PlayerPrefEx.setInt("_workerSpeed", UserData._workerSpeed);
                    _endT = Util.GetUnixTime() + 1;

                    if (UserData._workerSpeed < 0)
                    {
                        UserData._workerSpeed = 0;
                        _endT = 0;
                        _speedCheck = false;

                        GameSceneClass._gTownUiRoot.SetWorkerSpeedX2();
                    }

                    GameSceneClass._gTownSubUi.UpdateWorkerTime();
                }
            }

            Transform icon = null;

            if (_curTime >= _endTime)   // 워커 배달
            {
                if (_spineWorker.gameObject != null && _spineWorker.gameObject.activeSelf == true && Camera.main != null)
                {
                    switch (_workerType)
                    {
                        case eWorkerType.GoldWorker:
                            {
                                // Gold is (GoldFirst + bestWave·GoldIncrease)·1.5/100, truncated
                                // to an int and then scaled by the item bonus. For example,
                                // GoldFirst 100, GoldIncrease 10 and wave 20 give 300·1.5/100 =
                                // 4.5, which truncates to 4. With a bonus of 0.5 that becomes 6.
                                double gold = (int)((DBLoader.rewardDts[0].GoldFirst + UserData._myWaveData._myBestWaveIdx * DBLoader.rewardDts[0].GoldIncrease) * 1.5f / 100);
                                gold *= 1 + UserItemData._itemBaseData._itemWorkerGetAmount;
                                _txtGetCnt.text = string.Format("+{0}", Math.Round(gold, 0));
                                icon = GameSceneClass._gUiCurrency._goldIcon;
                                break;
                            }
                        case eWorkerType.JewelWorker:
                            {
                                // Jewels and wood are 1 + bonus rounded to the nearest even
                                // integer. A bonus of 0.4 gives 1 and a bonus of 0.5 gives 2.
                                double jewel = Math.Round(1 * (1 + UserItemData._itemBaseData._itemWorkerGetAmount), 0);
                                _txtGetCnt.text = string.Format("+{0}", jewel);
                                icon = GameSceneClass._gUiCurrency._jewelIcon;
                                break;
                            }
                        case eWorkerType.WoodWorker:
                            {
                                double wood = Math.Round(1 * (1 + UserItemData._itemBaseData._itemWorkerGetAmount), 0);
                                _txtGetCnt.text = string.Format("+{0}", wood);
                                icon = GameSceneClass._gUiCurrency._woodIcon;
                                break;
                            }
                    }

                    _txtGetCnt.color = Color.white;
                    _txtGetCnt.gameObject.SetActive(true);

                    _iconGetItem.transform.localPosition = Vector3.zero;
                    // When the worker is mirrored (negative x scale), the icon's x scale is forced
                    // negative too, so it does not appear flipped relative to the worker.
                    _iconGetItem.localScale = new Vector2((transform.localScale.x < 0) ? (Mathf.Abs(_iconGetItem.localScale.x) * -1) : (_iconGetItem.localScale.x), _iconGetItem.localScale.y);
                    _cgGetItem.alpha = 1;
                    Sequence seq = DOTween.Sequence();
                    // The icon hops once, 80 units high, to 20 units below its start over 0.9 s.
                    // The count text then fades over 0.35 s while the later steps of the sequence
                    // run.
                    seq.Append(_iconGetItem.DOLocalJump(new Vector2(_iconGetItem.localPosition.x, _iconGetItem.localPosition.y + (-20)), 80.0f, 1, 0.9f));
                    seq.AppendCallback(() =>
                    {
                        DOTween.ToAlpha(() => { return _txtGetCnt.color; }, x => _txtGetCnt.color = x, 0.0f, 0.35f);
                    });

                    // The currency icon's position is treated as a screen point and converted to
                    // world space. Flight time grows with _no so workers arrive one after another:
                    // _no 0 takes 0.8 s and _no 2 takes 1.4 s.
                    if (Camera.main != null)
                        seq.Append(_iconGetItem.DOMove(Camera.main.ScreenToWorldPoint(icon.position), 0.5f + ((_no + 1) * 0.3f)));

                    seq.AppendCallback(() =>
                    {
                        bool pulseIcon = true;
                        if (_workerType == eWorkerType.JewelWorker)
                        {
                            // The currency icon does not pulse when Util.GetStorageMaxCheck
                            // returns 1 or 3 for jewels, or 2 or 3 for wood. The currency is still
                            // added below.
                            if (Util.GetStorageMaxCheck() == 1 || Util.GetStorageMaxCheck() == 3)
                                pulseIcon = false;
                        }
                        else if (_workerType == eWorkerType.WoodWorker)
                        {
                            if (Util.GetStorageMaxCheck() == 2 || Util.GetStorageMaxCheck() == 3)
                                pulseIcon = false;
                        }
                        if (pulseIcon == true)
                            GameSceneClass._gUiCurrency.IconScale(_workerType);

                        // The amount is recomputed at arrival with the same formulas, so wave or
                        // bonus changes made during the flight are reflected.
                        switch (_workerType)
                        {
                            case eWorkerType.GoldWorker:
                                {
                                    double gold = (int)((DBLoader.rewardDts[0].GoldFirst + UserData._myWaveData._myBestWaveIdx * DBLoader.rewardDts[0].GoldIncrease) * 1.5f / 100);
                                    gold *= 1 + UserItemData._itemBaseData._itemWorkerGetAmount;
                                    GameSceneClass._gUiCurrency.UpdateGold(gold, true);
                                    break;
                                }
                            case eWorkerType.JewelWorker:
                                {
                                    double jewel = Math.Round(1 * (1 + UserItemData._itemBaseData._itemWorkerGetAmount), 0);
                                    GameSceneClass._gUiCurrency.UpdateJewel((int)jewel, true);
                                    break;
                                }
                            case eWorkerType.WoodWorker:
                                {
                                    double wood = Math.Round(1 * (1 + UserItemData._itemBaseData._itemWorkerGetAmount), 0);
                                    GameSceneClass._gUiCurrency.UpdateWood((int)wood, true);
                                    break;
                                }
                        }
                    });
                    seq.Append(DOTween.To(() => { return _cgGetItem.alpha; }, x => _cgGetItem.alpha = x, 0.0f, 0.3f));
                    seq.AppendCallback(() =>
                    {
                        _cgGetItem.alpha = 0.0f;
                    });
                }
                else
                {
                    // When the worker is hidden or no main camera exists, the reward is granted at
                    // once without any animation.
                    switch (_workerType)
                    {
                        case eWorkerType.GoldWorker:
                            {
                                double gold = (int)((DBLoader.rewardDts[0].GoldFirst + UserData._myWaveData._myBestWaveIdx * DBLoader.rewardDts[0].GoldIncrease) * 1.5f / 100);
                                gold *= 1 + UserItemData._itemBaseData._itemWorkerGetAmount;
                                GameSceneClass._gUiCurrency.UpdateGold(gold, true);
                                break;
                            }
                        case eWorkerType.JewelWorker:
                            {
                                double jewel = Math.Round(1 * (1 + UserItemData._itemBaseData._itemWorkerGetAmount), 0);
                                GameSceneClass._gUiCurrency.UpdateJewel((int)jewel, true);
                                break;
                            }
                        case eWorkerType.WoodWorker:
                            {
                                double wood = Math.Round(1 * (1 + UserItemData._itemBaseData._itemWorkerGetAmount), 0);
                                GameSceneClass._gUiCurrency.UpdateWood((int)wood, true);
                                break;
                            }
                    }
                }

                // The next delivery comes WorkerTime seconds later, halved while a boost is active
                // and divided by 1 + the speed bonus. For example, WorkerTime 60 with a bonus of
                // 0.2 and a boost gives 30/1.2 = 25 s.
                if (UserData._workerSpeed != 0)
                {
                    _endTime = _curTime + (int)((DBLoader.extraValDts[0].WorkerTime * 0.5f) / (1 + UserItemData._itemBaseData._itemWorkerGetSpeed));
                }
                else
                {
                    _endTime = _curTime + (int)((DBLoader.extraValDts[0].WorkerTime) / (1 + UserItemData._itemBaseData._itemWorkerGetSpeed));
                }

                GetItem();
            }
            else
            {
                GetItem();
            }
        }, this);


    }

    /// <summary>
    /// name must be a key in both Global._spineBldgDic and the worker type mapping. The reward text
    /// set here is the value shown before the first delivery.
    /// </summary>
    public void Init(string name)
    {
        _indexName = name;
        _spineWorker.skeletonDataAsset = Global._spineBldgDic[name];
        _workerType = GlobalEnum.ReplaceWorkerType(name);

        switch (_workerType)
        {
            case eWorkerType.GoldWorker:
                {
                    _iconGetItem.GetComponent<Image>().sprite = Global._sprDic["Item_Coin"];
                    double gold = (int)((DBLoader.rewardDts[0].GoldFirst + UserData._myWaveData._myBestWaveIdx * DBLoader.rewardDts[0].GoldIncrease) * 1.5f / 100);
                    gold *= 1 + UserItemData._itemBaseData._itemWorkerGetAmount;
                    _txtGetCnt.text = string.Format("+{0}", Math.Round(gold, 0));
                    break;
                }
            case eWorkerType.JewelWorker:
                {
                    _iconGetItem.GetComponent<Image>().sprite = Global._sprDic["Item_Jewel"];
                    double jewel = Math.Round(1 * (1 + UserItemData._itemBaseData._itemWorkerGetAmount),0);
                    _txtGetCnt.text = string.Format("+{0}", jewel);
                    break;
                }
            case eWorkerType.WoodWorker:
                {
                    _iconGetItem.GetComponent<Image>().sprite = Global._sprDic["Item_Wood"];
                    double wood = Math.Round(1 * (1 + UserItemData._itemBaseData._itemWorkerGetAmount), 0);
                    _txtGetCnt.text = string.Format("+{0}", wood);
                    break;
                }
        }

        // After a random 0.3–1.0 s the animation switches to a looping Idle, and the skeleton data
        // is cleared and re-initialised so the asset assigned above is loaded. The random delay
        // keeps workers out of sync.
        Util.CallFuncAfterTime(UnityEngine.Random.Range(0.3f, 1.0f), () =>
        {
            _spineWorker.AnimationName = "Idle";
            _spineWorker.loop = true;

            _spineWorker.skeletonDataAsset.Clear();
            _spineWorker.Initialize(true);

        }, this);

        // The first delivery is set WorkerTime seconds ahead, halved while a boost is active, and
        // then the polling loop starts.
        Util.CallFuncAfterTime(0.3f, () =>
        {
            if (UserData._workerSpeed != 0)
            {
                _endTime = Util.GetUnixTime() + (int)(DBLoader.extraValDts[0].WorkerTime * 0.5f);
            }
            else
            {
                _endTime = Util.GetUnixTime() + DBLoader.extraValDts[0].WorkerTime;
            }

            GetItem();

        }, this);
        Speedx2();
    }
}
