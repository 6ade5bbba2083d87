/*
 * Moves one wall block on a grid through numbered states, each with its own height, rotation,
 * scale, visibility, prop and trigger handling, and animates the change with DOTween.
 * moveToNextState asks computeNextState for the next state allowed by availableStates and
 * nSwapMode, commits the bounce direction, then calls moveToState with an animation mode.
 * initState instead goes straight to a given state without a position tween. moveToState records
 * the state into MainScript.Walls and hands off to show or to fade and hide, to propShow or
 * propReduce, and to the sound and particle helpers. Lower MainScript.GUIQualityLevel values
 * shorten or skip tweens, while particles and material fades appear only at higher levels.
 */
using Boo.Lang.Runtime;
using DG.Tweening;
using System.Collections;
using System;
using UnityEngine;
using UnityScript.Lang;
public partial class Wall : MonoBehaviour
{
    public float smooth;
    public int nActualState;
    public int nNextState;
    public Vector3 vTargetPosition;
    /// <summary>
    /// Only x and z are used: moveToState keeps them and replaces y with the state's height.
    /// </summary>
    public Vector3 vInitialPosition;
    public bool bMove;
    /// <summary>
    /// Sets how computeNextState walks the states: 2 steps down, 3 bounces, and any other value
    /// steps up.
    /// </summary>
    public int nSwapMode;
    /// <summary>
    /// Direction for swap mode 3, 1 up or -1 down. It starts at 1 and takes nNextSwapPhase only in
    /// moveToNextState.
    /// </summary>
    public int nSwapPhase;
    public int nNextSwapPhase;
    public GameObject cube;
    /// <summary>
    /// One character per state, with '1' marking a state the wall may move to. While empty, the
    /// state never changes.
    /// </summary>
    public string availableStates;
    public int nIndex;
    /// <summary>
    /// Picks the rotation in every state but 2. Values outside 1 to 3 fall to the default
    /// orientation.
    /// </summary>
    public int nRotation;
    public GameObject particleContainer;
    public ParticleSystem particleState;
    /// <summary>
    /// Set once hide has done its full pass, so later hide calls do nothing until show or forceHide
    /// clears it.
    /// </summary>
    public bool isHidden;
    public bool bFalling;
    public MainScript MainScript;
    public string sPropType;
    public GameObject prop;
    public GameObject propTmp;
    public Vector3 propScale;
    public BtGrid gridButtonB;
    public int index;
    public int state;
    public Texture texture;
    private Renderer cubeRenderer;
    public string states;
    public int stateTarget;
    /// <summary>
    /// Grid cell of the wall; entering state 0 sends any ball on this cell to its hole.
    /// </summary>
    public int x;
    public int y;
    public int rotation;
    public int swap;
    public string trigger;
    public GameObject triggerObject;
    public UnityScript.Lang.Array triggerdataX;
    public UnityScript.Lang.Array triggerdataY;
    public string triggerdatastr;
    /// <summary>
    /// SoundSwapPlay picks index 0 to 2 at random, so this needs at least three entries.
    /// </summary>
    public AudioSource[] soundSwapRumbles;
    public Wall()
    {
        smooth = 10;
        nSwapPhase = 1;
        nNextSwapPhase = 1;
        availableStates = string.Empty;
        triggerdataX = new UnityScript.Lang.Array();
        triggerdataY = new UnityScript.Lang.Array();
    }

    /// <summary>
    /// Needs a main camera carrying MainScript and an assigned cube and particle container. The
    /// container starts off so that particleEmit can switch it on.
    /// </summary>
    public virtual void Awake()
    {
        MainScript = (MainScript)Camera.main.GetComponent("MainScript");
        particleContainer.SetActive(false);
        cubeRenderer = cube.GetComponent<Renderer>();
    }

    /// <summary>
    /// Applies nState at once to the data and scale, then animates rotation and position by the
    /// named mode. Heights are -1 for state 0, 0.1 for state 2 and 0 otherwise. Every mode except
    /// direct skips the move when the wall already sits at its target.
    /// </summary>
    public virtual void moveToState(int nState, string sAnimation)
    {
        Vector3 targetRotation;
        targetRotation = new Vector3();
        Vector3 liftPosition;
        liftPosition = new Vector3();
        float targetY;
        targetY = 0f;
        Vector3 targetScale;
        targetScale = new Vector3();
        // Clears the flag set by fall and unlocks the rigidbody before the tweens take over.
        bFalling = false;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        nActualState = nState;
        MainScript.Walls[nIndex].state = nActualState;
        switch (nState)
        {

            // Sunk state: the prop shrinks, the trigger goes off, and fade starts the hiding path.
            case 0:
                targetY = -1f;
                switch (nRotation)
                {

                    case 1:
                        targetRotation = new Vector3(90f, 0f, 0f);
                        break;

                    case 2:
                        targetRotation = new Vector3(0f, 90f, 90f);
                        break;

                    case 3:
                        targetRotation = new Vector3(0f, 0f, 180f);
                        break;

                    default:
                        targetRotation = new Vector3(0f, 270f, -90f);
                        break;
                }

                targetScale = new Vector3(1f, 1f, 1f);
                if (prop != null)
                {
                    propReduce();
                }

                if (triggerObject != null)
                {
                    triggerObject.SetActive(false);
                }

                fade();
                int i;
                i = default(int);
                // Each ball on this wall's cell gets its current position as its target before
                // moveToHole.
                for (i = 0; i < MainScript.nBallsCount; i++)
                {
                    if (MainScript.aBalls[i].gridx == x && MainScript.aBalls[i].gridy == y)
                    {
                        MainScript.aBalls[i].vTargetPosition = MainScript.aBalls[i].transform.position;
                        MainScript.aBalls[i].moveToHole();
                    }
                }

                break;

            // Raised state: no rotation, 1.5 height scale, and the prop grown back through
            // propShow.
            case 2:
                targetY = 0.1f;
                targetRotation = new Vector3(0f, 0f, 0f);
                targetScale = new Vector3(1f, 1.5f, 1f);
                if (triggerObject != null)
                {
                    triggerObject.SetActive(false);
                }

                show();
                if (prop != null)
                {
                    propShow();
                }

                break;

            // Like the default state, except that rotation 3 uses (-90, 180, 0), the prop is left
            // alone and the trigger type never lowers the wall.
            case 3:
                show();
                targetScale = new Vector3(1f, 1f, 1f);
                targetY = 0f;
                if (triggerObject != null)
                {
                    triggerObject.SetActive(true);
                }

                switch (nRotation)
                {

                    case 1:
                        targetRotation = new Vector3(90f, 0f, 0f);
                        break;

                    case 2:
                        targetRotation = new Vector3(0f, 90f, 90f);
                        break;

                    case 3:
                        targetRotation = new Vector3(-90f, 180f, 0f);
                        break;

                    default:
                        targetRotation = new Vector3(0f, 270f, -90f);
                        break;
                }

                break;

            // Covers state 1 and any unlisted state: visible, prop shrunk, and height 0 unless a
            // trigger of "s" or "i" lowers it to -0.3.
            default:
                show();
                if (prop != null)
                {
                    propReduce();
                }

                targetScale = new Vector3(1f, 1f, 1f);
                targetY = 0f;
                if (triggerObject != null)
                {
                    triggerObject.SetActive(true);
                    if (trigger == "s" || trigger == "i")
                    {
                        targetY = -0.3f;
                    }
                }

                switch (nRotation)
                {

                    case 1:
                        targetRotation = new Vector3(90f, 0f, 0f);
                        break;

                    case 2:
                        targetRotation = new Vector3(0f, 90f, 90f);
                        break;

                    case 3:
                        targetRotation = new Vector3(0f, 0f, 180f);
                        break;

                    default:
                        targetRotation = new Vector3(0f, 270f, -90f);
                        break;
                }

                break;
        }

        // For example, a start of (3, 0, 5) in state 2 gives (3, 0.1, 5).
        vTargetPosition = new Vector3(vInitialPosition.x, targetY, vInitialPosition.z);
        transform.localScale = targetScale;
        // Pauses running tweens on this transform so that an unfinished move or rotation does not
        // fight the new ones.
        transform.DOPause();
        // Quality 0 applies the rotation at once; higher levels turn the wall over one second.
        if (MainScript.GUIQualityLevel == 0)
        {
            transform.DORotate(targetRotation, 0f);
        }
        else
        {
            transform.DORotate(targetRotation, 1f);
        }

        switch (sAnimation)
        {

            case "direct":
                // When set directly, state 3 keeps its current position; only rotation, scale and
                // visibility change.
                if (nState != 3)
                {
                    transform.position = vTargetPosition;
                }

                break;

            case "slow":
                if (vTargetPosition != transform.position)
                {
                    if (MainScript.GUIQualityLevel == 0)
                    {
                        transform.DOMove(vTargetPosition, 1f);
                    }
                    else
                    {
                        transform.DOMove(vTargetPosition, 2f);
                    }
                }

                break;

            case "medium":
                if (vTargetPosition != transform.position)
                {
                    SoundSwapPlay(false);
                    transform.DOMove(vTargetPosition, 1f);
                }

                break;

            case "quick":
                if (vTargetPosition != transform.position)
                {
                    // A zero-length LeanTween move that places the wall on its target.
                    LeanTween.move(transform.gameObject, vTargetPosition, 0f);
                }

                break;

            case "switch":
                if (vTargetPosition != transform.position)
                {
                    MainScript.SoundProp.Play();
                    // Two-step move: lift to height 2.5 in 0.5 s, then endAnimSwitch drops the
                    // wall onto the target with an elastic bounce.
                    liftPosition = new Vector3(vTargetPosition.x, 2.5f, vTargetPosition.z);
                    transform.DOMove(liftPosition, 0.5f).SetEase(Ease.OutBack).OnComplete(endAnimSwitch);
                    if (MainScript.GUIQualityLevel > 0)
                    {
                        StartCoroutine(particleEmit());
                    }
                }

                break;

            case "switchmany":
                if (vTargetPosition != transform.position)
                {
                    SoundSwapPlay(true);
                    // Lower and faster than switch: lift to height 1 in 0.3 s, then
                    // endAnimSwitchMany settles the wall in another 0.3 s.
                    liftPosition = new Vector3(vTargetPosition.x, 1f, vTargetPosition.z);
                    transform.DOMove(liftPosition, 0.3f).SetEase(Ease.InSine).OnComplete(endAnimSwitchMany);
                    if (MainScript.GUIQualityLevel > 0)
                    {
                        StartCoroutine(particleEmit());
                    }
                }

                break;

            case "story":
                if (vTargetPosition != transform.position)
                {
                    // Elastic settle lasting 3 s at quality 0 or 1, and 6 s above that.
                    if (MainScript.GUIQualityLevel <= 1)
                    {
                        transform.DOMove(vTargetPosition, 3f).SetEase(Ease.OutElastic);
                    }
                    else
                    {
                        transform.DOMove(vTargetPosition, 6f).SetEase(Ease.OutElastic);
                    }

                    if (MainScript.GUIQualityLevel > 0)
                    {
                        StartCoroutine(particleEmit());
                    }
                }

                break;

            // Any unrecognised mode behaves like medium.
            default:
                if (vTargetPosition != transform.position)
                {
                    SoundSwapPlay(false);
                    transform.DOMove(vTargetPosition, 1f);
                }

                break;
        }
    }

    /// <summary>
    /// Second half of switch and jump. It settles the wall onto vTargetPosition, so that field must
    /// already hold the resting spot.
    /// </summary>
    public virtual void endAnimSwitch()
    {
        transform.DOMove(vTargetPosition, 1f).SetEase(Ease.OutElastic);
    }

    public virtual void endAnimSwitchMany()
    {
        transform.DOMove(vTargetPosition, 0.3f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Lifts the wall to height 2, then drops it back onto the target of the last moveToState.
    /// </summary>
    public virtual void jump()
    {
        transform.DOMoveY(2f, 0.5f).SetEase(Ease.OutBack).OnComplete(endAnimSwitch);
    }

    public virtual void propReduce()
    {
        if (prop != null)
        {
            // Shrinks the prop to 0.1 and, on completion, hides it through propHide.
            prop.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.6f).SetEase(Ease.OutBounce).OnComplete(propHide);
        }
    }

    /// <summary>
    /// Runs when the shrink tween from propReduce ends.
    /// </summary>
    public virtual void propHide()
    {
        Debug.Log("HIDE");
        prop.SetActive(false);
    }

    /// <summary>
    /// Regrows the prop from 0.1 to propScale over 0.6 s, with no sound in the home GUI mode.
    /// </summary>
    public virtual void propShow()
    {
        if (prop != null)
        {
            prop.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            prop.SetActive(true);
            prop.transform.DOScale(propScale, 0.6f).SetEase(Ease.OutBounce);
            if (MainScript.sGUIMode != "home")
            {
                MainScript.SoundProp.Play();
            }
        }
    }

    public virtual void puff()
    {
        StartCoroutine(particleEmit());
    }

    /// <summary>
    /// Shows the particle container for 2 s. A second call inside that window does not extend it:
    /// the earlier coroutine still switches the container off at its own 2 s mark.
    /// </summary>
    public virtual IEnumerator particleEmit()
    {
        particleContainer.SetActive(true);
        particleState.Play(true);
        yield return new WaitForSeconds(2f);
        particleContainer.SetActive(false);
    }

    public virtual void particleDisable()
    {
    }

    /// <summary>
    /// Does nothing if the wall is inactive or the chosen source is already playing. A rumble plays
    /// one of three sources with pan in [-0.5, 0.5]. Otherwise the wall's own source gets a random
    /// pan, a pitch of 1 to 2 and a volume of 0.5 to 0.8. Returns false on every path.
    /// </summary>
    public virtual bool SoundSwapPlay(bool bRumble)
    {
        int soundIndex;
        // Integer Range excludes its maximum, so this is 0, 1 or 2.
        soundIndex = UnityEngine.Random.Range(0, 3);
        float pan;
        pan = 0f;
        float pitch;
        pitch = 0f;
        float volume;
        volume = 0f;
        if (!transform.gameObject.activeSelf)
        {
            return false;
        }

        if (bRumble == true)
        {
            if (!soundSwapRumbles[soundIndex].isPlaying)
            {
                pan = UnityEngine.Random.Range(-0.5f, 0.5f);
                pitch = UnityEngine.Random.Range(-0.8f, 1.5f);
                soundSwapRumbles[soundIndex].panStereo = pan;
                soundSwapRumbles[soundIndex].Play();
            }
        }
        else if (!GetComponent<AudioSource>().isPlaying)
        {
            pan = UnityEngine.Random.Range(-1f, 1f);
            pitch = UnityEngine.Random.Range(1f, 2f);
            volume = UnityEngine.Random.Range(0.5f, 0.8f);
            GetComponent<AudioSource>().panStereo = pan;
            GetComponent<AudioSource>().pitch = pitch;
            GetComponent<AudioSource>().volume = volume;
            GetComponent<AudioSource>().Play();
        }

        return false;
    }

    /// <summary>
    /// Only raises the flag; the next moveToState clears it.
    /// </summary>
    public virtual void fall()
    {
        bFalling = true;
    }

    public virtual void initState(int nState)
    {
        moveToState(nState, "direct");
    }

    /// <summary>
    /// computeNextState reads nSwapPhase, so the new direction is committed only after it runs and
    /// before the move.
    /// </summary>
    public virtual void moveToNextState(string sAnim)
    {
        int nextState;
        nextState = computeNextState();
        nSwapPhase = nNextSwapPhase;
        moveToState(nextState, sAnim);
    }

    /// <summary>
    /// The state after nActualState among those whose digit is 1 in availableStates (digit i for
    /// state i). Swap mode 1 steps up and mode 2 steps down, both wrapping round; mode 3 steps the
    /// way nSwapPhase points (1 up, -1 down) and turns back at either end, the new way going to
    /// nNextSwapPhase. With no other available state the wall keeps its state. Only nNextState
    /// and nNextSwapPhase are written, so calling it again gives the same answer.
    /// </summary>
    public virtual int computeNextState()
    {
        int count = availableStates.Length;
        // Any mode other than 2 or 3 steps up, like mode 1.
        int step = nSwapMode == 2 ? -1 : 1;
        int s = nActualState;
        if (nSwapMode == 3) step = nSwapPhase;
        nNextSwapPhase = nSwapPhase;
        nNextState = nActualState;
        // 2 * count steps let mode 3 run to one end and back. With count 0 the loop never runs and
        // the state stays.
        for (int i = 0; i < 2 * count; i++)
        {
            // For example, with "1101", mode 1 and state 1, s goes to 2 (digit 0) and then to 3
            // (digit 1), giving 3.
            s += step;
            // For example, with "111", mode 3, state 2 and phase 1, s reaches 3. The step flips to
            // -1 and s moves back two places to 1, which is the answer.
            if (nSwapMode == 3 && (s < 0 || s >= count))
            {
                step = -step;
                nNextSwapPhase = step;
                s += 2 * step;
            }
            // Wraps modes 1 and 2 around the ends: for example, mode 2 from state 0 gives -1,
            // which becomes count - 1.
            s = (s + count) % count;
            if (s != nActualState && availableStates[s] == '1')
            {
                nNextState = s;
                break;
            }
        }
        return nNextState;
    }

    /// <summary>
    /// Tweens the rotation over 0.5 s and the position over 0.1 s.
    /// </summary>
    public virtual void build(Vector3 vPosition, Vector3 vRotation)
    {
        transform.DORotate(vRotation, 0.5f);
        transform.DOMove(vPosition, 0.1f);
    }

    /// <summary>
    /// At quality 2 or more, swaps to material 1 with the wall's texture and fades it out over 0.5
    /// s before hide. Lower levels hide at once.
    /// </summary>
    public virtual void fade()
    {
        {
            if (MainScript.GUIQualityLevel >= 2)
            {
                cubeRenderer.material = MainScript.wallMaterials[1];
                cubeRenderer.material.mainTexture = texture;
                cubeRenderer.material.DOFade(0f, 0.5f).OnComplete(hide);
            }
            else
            {
                hide();
            }
        }
    }

    /// <summary>
    /// The full pass runs only when state is 0: it turns off the root and child renderers and
    /// deactivates children that have no renderer, leaving the prop alone. Unlike show, it does not
    /// skip the particle container. In other states it only reapplies material 2.
    /// </summary>
    public virtual void hide()
    {
        if (!isHidden)
        {
            if (state == 0)
            {
                transform.GetComponent<Renderer>().enabled = false;
                _applyDiffuseMaterial();
                IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
                while (enumerator.MoveNext())
                {
                    Transform child;
                    child = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
                    if (child.gameObject != prop)
                    {
                        if (child.GetComponent<Renderer>())
                        {
                            child.GetComponent<Renderer>().enabled = false;
                            UnityRuntimeServices.Update(enumerator, child);
                        }
                        else
                        {
                            child.gameObject.SetActive(false);
                            UnityRuntimeServices.Update(enumerator, child);
                        }
                    }
                }

                isHidden = true;
            }
            else
            {
                _applyDiffuseMaterial();
            }
        }
    }

    /// <summary>
    /// Acts only at quality 2 or more. It stops any iTween fade on the cube, logging if that
    /// throws, and then sets material 2 with the wall's texture.
    /// </summary>
    private void _applyDiffuseMaterial()
    {
        if (MainScript.GUIQualityLevel >= 2)
        {
            try
            {
                iTween.Stop(cube, "fade");
            }
            catch (Exception)
            {
                Debug.Log("OOPS!!!!!!!!!!!!!");
            }

            cubeRenderer.material = MainScript.wallMaterials[2];
            cubeRenderer.material.mainTexture = texture;
        }
    }

    /// <summary>
    /// Clearing isHidden first makes hide run again even when the wall is already marked hidden.
    /// </summary>
    public virtual void forceHide()
    {
        isHidden = false;
        hide();
    }

    /// <summary>
    /// Reverses hide, but skips the prop and the particle container, which propShow and
    /// particleEmit handle.
    /// </summary>
    public virtual void show()
    {
        isHidden = false;
        _applyDiffuseMaterial();
        transform.GetComponent<Renderer>().enabled = true;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
        while (enumerator.MoveNext())
        {
            Transform child;
            child = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
            if (child.gameObject != prop && child.gameObject != particleContainer)
            {
                if (child.GetComponent<Renderer>())
                {
                    child.GetComponent<Renderer>().enabled = true;
                    UnityRuntimeServices.Update(enumerator, child);
                }
                else
                {
                    child.gameObject.SetActive(true);
                    UnityRuntimeServices.Update(enumerator, child);
                }
            }
        }
    }
}
