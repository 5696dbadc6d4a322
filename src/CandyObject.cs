/*
 * Base component for board items that occupy a Cell, move into it, and are burned, harvested or
 * killed. ManualStart sets up the material, sprite and cage, then attaches to the cell through
 * SetCell. SetCell links the cell and calls NormalizePosition, which runs Drop (accelerating fall
 * with optional bounce) or Fly (constant speed) and then a ready callback that marks the candy
 * Ready and checks for burning. Hard lock counts delay a kill by setting needToKill until the last
 * UnlockThis. Both hard and soft locks delay the final Destroy in Delete. Killing runs CandyKill,
 * then KillRaw, then OnCandyKilled and KillSilent, and ends in the Delete coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using System;

using Random = UnityEngine.Random;


public abstract class CandyObject : MonoBehaviour {
    public GameObject x2Child;
    public List<Sprite> sprites;
    public Transform customHintAnimation;
    /// <summary>
    /// Two-way link with Cell.candy: SetCellRaw sets both sides, and ClearCell clears both only
    /// while the cell still points back here.
    /// </summary>
    internal Cell Cell;
    internal bool isSelected;
    internal bool activationDisabled;
    Material material;
    Vector3 initialScale;
    internal bool Ready;
    bool activated;
    protected bool activatedThis;
    /// <summary>
    /// Hard lock count. While it is above zero, CandyKill defers the kill and Delete waits before
    /// destroying.
    /// </summary>
    int locked;
    /// <summary>
    /// Soft lock count, raised by fall and input locks. Only Delete waits on it; it does not defer
    /// a kill.
    /// </summary>
    int softLocked;
    internal bool needToKill = false;
    SpriteRenderer render;
    /// <summary>
    /// Set when a burn check had to be deferred. Update consumes it once gameLogic is ready and the
    /// candy is not hard-locked.
    /// </summary>
    bool checkBurnScheduled;
    internal bool killed;
    /// <summary>
    /// Current fall speed in local units per second. Drop keeps it only if the previous movement
    /// ended in the frame just before, tracked by lastvecolityFrame.
    /// </summary>
    float velocity;
    int lastvecolityFrame;
    Vector3 lastDirection;
    bool killEffectPlayed;
    bool animated;

    public abstract ItemKind GetKind();
    public abstract ColorKind GetColor();

    public float hintMinScale = 0.9f;
    public float hintMaxScale = 1.1f;
    bool ReadyInProgress;
    /// <summary>
    /// Shared counter appended to each candy's name so that every name is distinct.
    /// </summary>
    static int nameIndex;
    /// <summary>
    /// Per-kind lock counts, kept so UnlockAll can release each kind through its own method and
    /// keep gameLogic's matching counters balanced.
    /// </summary>
    int lockedFall;
    int lockedInput;
    int lockedCommon;
    bool willBeKilled;
    GameObject cageObject;
    internal bool cage;
    bool needToKillDirect;
    bool x2;
    int defaultLayerOrder;

    /// <summary>
    /// Write-only selection toggle; it also tints the shared material brighter while selected.
    /// </summary>
    internal bool Selected {
        set {
            isSelected = value;
            material.SetColor("_TintColor", value ? new Color(1, 1, 1, 0.5f) : new Color(0.5f, 0.5f, 0.5f, 0.5f));
        }
    }

    /// <summary>
    /// Default does nothing. Activate and BurnCoroutine set activatedThis before starting it, so
    /// one activation runs at most once unless a subclass resets the flag.
    /// </summary>
    protected virtual IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        yield break;
    }

    public virtual void CheckBurnPrivate(bool forced) {
    }

    public virtual bool CanExplode() {
        return false;
    }

    /// <summary>
    /// When gameLogic is locked and the check is not forced, the burn check is deferred through
    /// checkBurnScheduled, and Update performs it later.
    /// </summary>
    public void CheckBurn(bool forced = false) {
        if (killed) return;
        if (The.gameLogic.IsUnlocked() || forced) {
            CheckHarvest();
            CheckBurnPrivate(forced);
        } else {
            ScheduleCheckBurn();
        }
    }

    protected void ScheduleCheckBurn() {
        checkBurnScheduled = true;
        // A deferred burn check also resets gameLogic's lose timer.
        The.gameLogic.ResetLoseTimer();
    }

    protected virtual void CheckHarvest() {
        // Harvest only happens when the level is won by collecting targets, this cell is a
        // collector, and the level accepts this candy as a target.
        if (The.level.WinCondition == WinCondition.CollectTargetItems && Cell.collector && The.level.FitTarget(this, null)) {
            Harvest();
        }
    }
    
    /// <summary>
    /// The coroutine is owned by gameLogic, so this object's StopAllCoroutines during a kill does
    /// not stop it.
    /// </summary>
    public void BurnCoroutine(bool scores = true, BurnKind burnKind = BurnKind.Splash, int pathLength = 1, int index = 0) {
        if (activatedThis || activationDisabled) return;
        activatedThis = true;
        The.gameLogic.StartCoroutine(ActivateCoroutine(scores, burnKind, pathLength, index, 0));
    }

    protected virtual bool TryBurn(int pathLength, BurnKind burnKind) {
        return true;
    }

    /// <summary>
    /// Order matters. The material must exist before Selected is used, and the cage is added before
    /// SetCell starts movement.
    /// </summary>
    public void ManualStart(Cell cell) {
        render = GetComponentInChildren<SpriteRenderer>();
        if (render != null) {
            // Renderer.material returns a per-renderer instance, so the shader swap and later
            // tinting affect only this candy.
            material = render.material;
            material.shader = GamePrefabs.instance.ObjectsShader;
            defaultLayerOrder = render.sortingOrder;
        } else {
            var meshRender = GetComponentInChildren<MeshRenderer>();
            if (meshRender != null) {
                material = meshRender.material;
                material.shader = GamePrefabs.instance.ObjectsShader;
            }
        }

        initialScale = transform.localScale;

        if (sprites != null && sprites.Count > 0 && render != null) {
            render.sprite = sprites[Random.Range(0, sprites.Count)];
        }

        gameObject.AddComponent<CandyObjectTouch>();

        // The cage flag is consumed from the cell config so it is applied to only one candy.
        if (cell.cellConfig.cage) {
            cell.cellConfig.cage = false;
            AddCage();
        }
        
        SetCell(cell, null, true, false);

        // Copies the velocity of the candy at row + 1, the neighbour that CheckCollision caps
        // against, so the new candy starts moving at that speed.
        var candyUp = GetNeighbour(0, 1);
        if (candyUp != null) {
            velocity = candyUp.velocity;
        }

        if (x2Child != null) {
            x2Child.SetActive(false);
        }

        // Name format is column, row, kind, colour, counter. For example, column 3 and row 5 give
        // a name beginning "3x5".
        name = string.Format("{0}x{1} {2} {3} {4}", cell.column, cell.row, GetKind(), GetColor(), nameIndex++);
        The.gameLogic.OnCreateCandy(this);
    }

    /// <summary>
    /// Expects x2Child to be assigned; ManualStart hides it until this call.
    /// </summary>
    public void AddX2() {
        x2 = true;
        x2Child.SetActive(true);
    }

    /// <summary>
    /// The delayed Invoke is cancelled by Animate itself and by StopAnimating.
    /// </summary>
    internal void AnimateIn(float time) {
        Invoke("Animate", time);
    }

    internal void Animate() {
        if (render != null) {
            // Raised by one while hinting; StopAnimating restores defaultLayerOrder.
            render.sortingOrder += 1;
        }
        animated = true;
        CancelInvoke("Animate");
        if (!customHintAnimation){
            // Started and stopped by name so that StopAnimating can stop it by the same string.
            StopCoroutine("AnimateCoroutine");
            StartCoroutine("AnimateCoroutine");
        }
        else{
            customHintAnimation.SendMessage("StartAnimation");
        }

    }

    /// <summary>
    /// Loops until stopped. Each Timer period of 1.6 seconds drives one sine pass that moves the
    /// scale between hintMinScale and hintMaxScale times initialScale.
    /// </summary>
    IEnumerator AnimateCoroutine() {
        while (true) {
            var minScale = initialScale * hintMinScale;
            var maxScale = initialScale * hintMaxScale;
            var t = new Timer(1.6f);
            while (!t.IsEnded()) {
                transform.localScale = Vector3.Lerp(minScale, maxScale, 0.5f + Mathf.Sin(Mathf.Deg2Rad * t.GetCompletePercent() * 360f) * 0.5f);
                yield return null;
            }
            yield return null;
        }
    }

    internal void StopAnimating() {
        // Unity's equality reports a destroyed object as null; then only the flag is cleared.
        if (this == null) {
            animated = false;
            return;
        }

        if (!customHintAnimation){
            CancelInvoke("Animate");
            StopCoroutine("AnimateCoroutine");
            // Scale is not restored on a dead or dying candy, so KillEffect's shrink is not
            // undone.
            if (!killed && !needToKill && animated) {
                transform.localScale = initialScale;
            }
            
        }
        else{
            customHintAnimation.SendMessage("StopAnimation");
        }
        
        if (render != null) {
            render.sortingOrder = defaultLayerOrder;
        }
        animated = false;
    }

    public CandyObject GetNeighbour(int dx, int dy) {
        if (Cell == null) {
            return null;
        }
        var cell = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
        return cell != null ? cell.candy : null;
    }

    public void SetCell(Cell newCell, Action onReady, bool bounce, bool forced) {
        SetCellRaw(newCell);
        NormalizePosition(onReady, bounce, forced);
    }

    public void SetCellRaw(Cell newCell) {
        // Only logs when the old cell still holds another candy and then overwrites anyway.
        // MoveToCell calls ClearCell first so the old cell is released.
        if (Cell != null && Cell.candy != null && Cell.candy != this) {
            Debug.LogError("Replacing candy " + Cell.candy + " with " + this + " at " + newCell);
        }
        Cell = newCell;
        Cell.candy = this;
    }

    public void ClearCell() {
        if (Cell == null || Cell.candy == null) {
            return;
        }
        // If the cell already holds another candy, neither link is touched.
        if (Cell.candy == this) {
            Cell.candy = null;
            Cell = null;
        }
    }

    public void NormalizePosition(Action onReady, bool bounce, bool forced) {
        // Runs on arrival. It marks the candy ready, snaps it to the cell, and then either defers
        // the burn check while the candy may still fall or checks burning now.
        Action onready = () => {
            SetReadyTrue();
            if (Cell == null) {
                return; // dead???
            }
            transform.localPosition = Cell.localPosition;
            if (MaybeWillFallDown() || CanFallDown()) {
                ScheduleCheckBurn();
            } else {
                CheckBurn(false);
            }
            if (onReady != null) {
                onReady();
            }
            return;
        };
        var dist = Vector3.Distance(Cell.localPosition, transform.localPosition);
        // Within 0.01 units the candy counts as already in place, and the callback runs
        // synchronously.
        if (dist > 0.01f) {
            SetReadyFalse();
            var dir = Cell.localPosition - transform.localPosition;
            // Horizontal moves (dy near zero) and forced moves fly at constant speed; everything
            // else drops with gravity.
            if (forced || Mathf.Abs(dir.y) < 0.0001f) {
                StartCoroutine(Fly(onready, dir));
            } else {
                StartCoroutine(Drop(bounce, onready, dir));
            }
        } else {
            onready();
        }
    }

    void SetReadyTrue() {
        // Started by name so that SetReadyFalse can cancel it.
        StartCoroutine("SetReady");
    }

    public void SetReadyFalse() {
        Ready = false;
        ReadyInProgress = false;
        StopCoroutine("SetReady");
    }

    IEnumerator SetReady() {
        // StartCoroutine runs this body immediately up to its yield, so Ready is set and the burn
        // check runs within the SetReadyTrue call.
        ReadyInProgress = true;
        Ready = true;
        ReadyInProgress = false;
        CheckBurn(false);
        yield break;
    }

    IEnumerator Drop(bool bounce, Action callback, Vector3 direction) {
        // Cancels the pending drop sound from an earlier drop so that back-to-back drops play only
        // one sound.
        CancelInvoke("PlayDropSound");
        var targetPath = direction.magnitude;
        direction = direction.normalized;
        float path = 0;
        // Speed carries over only when the previous movement ended in the preceding frame, so
        // chained one-cell drops keep accelerating.
        if (lastvecolityFrame + 1 < Time.frameCount) {
            velocity = 0;
        }
        // A sharp change of direction, such as vertical to diagonal, cuts the carried speed to a
        // quarter.
        if (Vector3.Distance(direction, lastDirection) > 0.2f) {
            velocity /= 4f;
        }
        lastDirection = direction;
        CheckCollision();
        while (true) {
            var currentPath = velocity * Time.deltaTime;
            if (!Cell.IsVisible())
                currentPath*=20f;
            path += currentPath;
            // Stops before overshooting; the position is then snapped to the cell.
            if (path >= targetPath) {
                break;
            }
            transform.localPosition += direction * currentPath;
            // Gravity of 40 units/s². For example, with dt 0.02 and a start speed of 0, the first
            // step moves nothing and the speed becomes 0.8.
            velocity += 40 * Time.deltaTime;
            CheckCollision();
            yield return null;
        }
        if (Cell == null) {
            // dead???
            yield break;
        }
        transform.localPosition = Cell.localPosition;
        var canFallDown = CanFallDown();
        var maybeWillFallDown = MaybeWillFallDown();
            Invoke("PlayDropSound", 0.005f);
        // Bounces only when the candy cannot fall now but the cell below may still move. Speed
        // reverses at 15%; for example, 10 becomes -1.5, and gravity brings it back after about
        // 0.075 s.
        if (!canFallDown && maybeWillFallDown && bounce) {
            path = 0;
            velocity = -velocity * 0.15f;
            while (true) {
                var currentPath = velocity * Time.deltaTime;
                path += currentPath;
                if (path > 0) {
                    break;
                }
                transform.localPosition += direction * currentPath;
                velocity += 40 * Time.deltaTime;
                yield return null;
            }
        }
        // Records the frame so that an immediately following Drop keeps this speed.
        lastvecolityFrame = Time.frameCount;
        if (Cell == null) {
            // dead???
            yield break;
        }
        transform.localPosition = Cell.localPosition;
        callback();
    }

    void PlayDropSound() {
        SoundFxManager.instance.PlayCandyDropSound();
    }
        
    IEnumerator Fly(Action callback, Vector3 direction) {
        var targetPath = direction.magnitude;
        direction = direction.normalized;
        float path = 0;
        lastDirection = direction;
        // Fixed 7.5 units/s with no acceleration. Storing it in velocity lets neighbours'
        // CheckCollision and a following Drop see it.
        velocity = 7.5f;
        while (true) {
            var currentPath = velocity * Time.deltaTime;
            path += currentPath;
            if (path >= targetPath) {
                break;
            }
            transform.localPosition += direction * currentPath;
            yield return null;
        }
        if (Cell == null) {
            // dead???
            yield break;
        }
        transform.localPosition = Cell.localPosition;
        lastvecolityFrame = Time.frameCount;
        if (Cell == null) {
            // dead???
            yield break;
        }
        transform.localPosition = Cell.localPosition;
        callback();
    }

    void CheckCollision() {
        if (Cell == null) {
            return;
        }
        var down = The.gameLogic.GetCell(Cell.column, Cell.row + 1);
        // A candy at row + 1 closer than 0.8 units limits this one to its speed, so the falling
        // candy does not pass through it.
        if (down != null && down.candy != null && down.candy != this && Vector3.Distance(transform.localPosition, down.candy.transform.localPosition) < 0.8f) {
            velocity = Math.Min(velocity, down.candy.velocity);
        }
    }

    internal bool MaybeWillFallDown() {
        var downCell = The.gameLogic.GetCell(Cell.column, Cell.row + 1);
        // True if the cell below is empty or its candy's velocity vector differs by more than 0.2.
        // Two candies falling together at the same speed and direction give a distance of 0, so
        // the result is false.
        return CanMove() && downCell != null && downCell.CanMove() && (downCell.candy == null || Vector2.Distance(downCell.candy.velocity * downCell.candy.lastDirection, velocity * lastDirection) > 0.2f);
    }

    public void CandyKill(bool forced, bool stopCoroutines, bool effect, bool direct) {
        // Set even when the kill is deferred, so CanPossiblyFallDown already treats this candy as
        // gone.
        willBeKilled = true;
        // gameLogic is notified only once per candy, even if CandyKill is called again.
        if (!killed && !needToKill) {
            The.gameLogic.OnDestroyCandy(this);
        }

        if (locked == 0 || forced) {
            KillRaw(stopCoroutines, effect, direct);
        } else if (!needToKill) {
            if (effect)
                KillEffect();
            needToKill = true;
            needToKillDirect = direct;
        }
    }

    public virtual void Kill(bool direct) {
        CandyKill(false, true, true, direct);
    }

    public void MoveToCell(Cell emptyCell, Action callback, bool bounce, bool forced) {
        ClearCell();
        SetCell(emptyCell, callback, bounce, forced);
    }

    /// <summary>
    /// Always returns true, after moving to whatever GetDownCell returns, with bounce enabled.
    /// </summary>
    public bool CheckFallDown() {
        var emptyCell = The.gameLogic.GetDownCell(Cell.column, Cell.row);
        MoveToCell(emptyCell, null, true, false);
        return true;
    }

    public bool CanFallDown() {
        var emptyCell = The.gameLogic.GetDownCell(Cell.column, Cell.row);
        if (emptyCell != null && emptyCell.candy == null && emptyCell.CanMove() && CanMove()) {
            return true;
        }
        return false;
    }

    public bool IsUnlockedAndReadyOnProgress() {
        return locked == 0 && (Ready || ReadyInProgress);
    }

    public void KillRaw(bool stopCoroutines, bool effect, bool direct) {
        willBeKilled = true;
        // OnCandyKilled must run before KillSilent, because KillSilent clears Cell and
        // OnCandyKilled reads it.
        if (!killed) {
            OnCandyKilled(direct);
            KillSilent(stopCoroutines, effect);
        }
    }

    protected virtual void OnCandyKilled(bool direct) {
        Cell.OnCandyKilled();
        if (direct) {
            The.gameLogic.OnNeighbourKilled4(Cell.column, Cell.row);
        }
    }

    public void KillSilent(bool stopCoroutines, bool effect) {
        willBeKilled = true;
        if (killed) {
            Debug.LogWarning("Already killed?");
            return;
        }
        if (this == null) {
            Debug.LogWarning("Already killed");
            return;
        }

        StopAnimating();
        ClearCell();
        // needToKill is cleared before UnlockAll, so the Unlock calls inside it do not start
        // KillRaw again.
        needToKill = false;
        if (stopCoroutines) {
            // Locks are released before StopAllCoroutines, because the stopped coroutines would
            // otherwise never call their matching unlocks.
            UnlockAll();
            CheckLocks();
            StopAllCoroutines();
        }
        killed = true;
        StartCoroutine(Delete(effect));
    }

    IEnumerator Delete(bool effect) {
        if (effect) {
            KillEffect();
        } else {
            transform.localScale = Vector3.zero;
        }
        // Waits 1 s, longer than KillEffect's 0.8 s shrink, then waits for every lock to clear
        // before destroying.
        yield return new WaitForSeconds(1f);
        while (IsLocked() || IsLockedSoft()) {
            yield return null;
        }
        iTween.Stop(gameObject);
        CheckLocks();
        Destroy(gameObject);
    }

    void CheckLocks() {
        if (IsLocked()) {
            Debug.LogError("StopAllCoroutines on locked " + this);
        }
        
    }

    protected virtual void KillEffect() {
        StopAnimating();
        // The effect plays at most once, even though CandyKill and Delete can both request it.
        if (killEffectPlayed) {
            return;
        }
        killEffectPlayed = true;
        iTween.ScaleTo(gameObject, Vector3.zero, 0.80f);
        Instantiate(GamePrefabs.instance.starParticles, transform.position, Quaternion.identity);
    }

	// Update is called once per frame
	protected void Update() {
        // Pending or dead candies skip all per-frame work.
        if (killed || needToKill || Cell == null) {
            return;
        }
        if (Cell != null && checkBurnScheduled && The.gameLogic.IsReady() && !IsLocked()) {
            checkBurnScheduled = false;
            CheckHarvest();
            CheckBurnPrivate(false);
        }
        // A candy whose cell no longer points back to it is killed immediately, with no effect.
        if (!killed && Cell.candy != this) {
            Debug.LogError("Unknown candy " + this);
            CandyKill(true, true, false, false);
        }
    }

    public bool CanMove() {
        // Both the candy and its cell must allow movement.
        return CanMoveInternal() && Cell.CanMove();
    }

    public virtual bool CanMoveInternal() {
        return !killed && !needToKill;
    }
    
    public virtual bool CanBeActivated() {
        return !cage && Cell.IsVisible();
    }

    protected void Harvest() {
        // Scores as a Direct burn with path length 1, notifies gameLogic, and then kills the
        // candy.
        AddScore(BurnKind.Direct, 1, 0, 0);
        The.gameLogic.OnHarvestCollected(this);
        Kill(false);
    }

    /// <summary>
    /// Each Lock must be paired with one Unlock; it also raises gameLogic's global lock.
    /// </summary>
    public void Lock() {
        lockedCommon++;
        LockThis();
        The.gameLogic.Lock();
    }

    protected void LockThis() {
        if (killed) return;
        locked += 1;
    }

    protected void LockThisSoft() {
        if (killed) return;
        softLocked += 1;
    }

    protected void UnlockThisSoft() {
        softLocked -= 1;
    }

    protected void UnlockThis() {
        locked -= 1;
        // The last hard unlock finishes any kill that was deferred by CandyKill.
        if (!IsLocked() && needToKill) {
            KillRaw(true, true, needToKillDirect);
        }
    }

    public void Unlock() {
        lockedCommon--;
        The.gameLogic.Unlock();
        UnlockThis();
    }

    /// <summary>
    /// Fall and input locks are soft: they hold back deletion but not killing, and each is mirrored
    /// in gameLogic.
    /// </summary>
    protected void UnlockFall() {
        lockedFall--;
        UnlockThisSoft();
        The.gameLogic.UnlockFall();
    }

    protected void LockFall() {
        if (killed) return;
        lockedFall++;
        LockThisSoft();
        The.gameLogic.LockFall();
    }

    protected void BlockInput() {
        if (killed) return;
        lockedInput++;
        LockThisSoft();
        The.gameLogic.BlockInput();
    }

    protected void UnblockInput() {
        lockedInput--;
        UnlockThisSoft();
        The.gameLogic.UnblockInput();
    }

    public bool IsLocked() {
        return locked > 0;
    }
    public bool IsLockedSoft() {
        return softLocked > 0;
    }

    void UnlockAll() {
        // Each loop calls the ordinary release method, so gameLogic's counters drop by exactly the
        // outstanding amount.
        while (lockedFall > 0) {
            UnlockFall();
        }
        while (lockedInput > 0) {
            UnblockInput();
        }
        while (lockedCommon > 0) {
            Unlock();
        }
    }

    void OnDestroy() {
        if (IsLocked() || IsLockedSoft()) {
            Debug.LogWarning("Destroying locked candy " + this);
        }
    }

    internal void Activate(int pathLength = 1, BurnKind burnKind = BurnKind.Splash, int index = 0, int x2count = 0) {
        // A cage absorbs the activation: only the cage is removed.
        if (cage) {
            RemoveCage();
            return;
        }
        
        // TryBurn can veto the activation. activatedThis keeps a second call from running again.
        if (!activatedThis && TryBurn(pathLength, burnKind)) {
            activatedThis = true;
            The.gameLogic.AddToBurned(Cell);
            // Subclasses that support a one-step activation use ActivateOne; the others use the
            // coroutine started on this object.
            if (CanBeActivatedOne()) {
                ActivateOne();
            } else {
                StartCoroutine(ActivateCoroutine(true, burnKind, pathLength, index, x2count));
            }
        }
    }

    public bool CanBeActivated(CandyObject candy) {
        return !cage && CanBeActivatedInternal(candy);
    }

    public virtual bool CanBeActivatedInternal(CandyObject candy) {
        return false;
    }

    protected virtual void AddScore(BurnKind burnKind, int pathLength, int index, int x2count) {
        The.gameLogic.AddScoreNoMult(ScoresSetup.GetScore(GetKind(), burnKind, pathLength, index, x2count),
                                     gameObject, GetColor());
    }

    public virtual bool Fit(ItemCount target) {
        var candyColor = GetColor();
        var candyGroup = GetKind();
        // Kind must match, and a target colour of Random accepts any colour.
        return target.ItemKind == candyGroup && (target.Color == candyColor || target.Color == ColorKind.Random);
    }
    
    public virtual void OnNeighbourKilled() {
        if (cage) {
            RemoveCage();
        }
    }

    public virtual int GetObjectEstimatedScore() {
        return 1;
    }

    public virtual void AfterMove() {
    }

    public bool CanPossiblyFallDown() {
        if (CanFallDown())
            return true;
        // Also counts as able to fall when the candy below is already marked for killing.
        if (Cell.Down != null && Cell.Down.candy != null && Cell.Down.candy.WillBeKilled()) {
            return true;
        }
        return false;
    }

    public bool WillBeKilled() {
        return willBeKilled;
    }

    public virtual bool CanBeKilledWithKiller() {
        return true;
    }

    public bool CanMoveLeft(bool basement) {
        // In basement mode, moving left also requires the straight fall to be blocked: no cell
        // below, an unavailable cell below, or an immovable candy below.
        return !killed && CanMove() && CanFallDiagonal(-1, 0) && (!basement || Cell.Down == null || (!Cell.Down.cellConfig.isAvalable) || (Cell.Down.candy != null && !Cell.Down.candy.CanMove()));
    }

    public bool CanFallDiagonal(int dx, int dy) {
        if (!CanMove() || killed)
            return false;
        // Scans column dx upward from this row (row - i) while cells can move. Any candy found
        // there would fill the gap by falling straight, so the diagonal move is refused.
        for (int i = 0; i < The.level.MaxSize; i++) {
            var cell = The.gameLogic.GetCell(Cell.column + dx, Cell.row - i);
            if (cell == null || !cell.CanMove()) {
                break;
            }
            if (cell.candy != null) {
                return false;
            }
        }

        return CanFallDiagonalRaw(dx, dy);
    }

    protected bool CanFallDiagonalRaw(int dx, int dy) {
        var emptyCell = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
        // The target must be available, empty, movable, and not a generating cell.
        if (emptyCell != null && emptyCell.cellConfig.isAvalable && emptyCell.candy == null && emptyCell.CanMove() && !emptyCell.CanGenerate()) {
            return true;
        }
        return false;
    }

    public void MoveLeft() {
        FallDiagonal(-1, 0);
    }

    void FallDiagonal(int dx, int dy) {
        var emptyCell = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
        MoveToCell(emptyCell, null, false, false);
    }

    public virtual bool RemoveCage() {
        // Returns whether a cage was actually removed.
        if (cage) {
            SoundUtils.PlaySound(SoundFxManager.instance.DestroyWoodCage, 1f);
            Instantiate(GamePrefabs.instance.starParticles, transform.position, Quaternion.identity);
            Destroy(cageObject);
            cage = false;
            return true;
        }
        return false;
    }

    public void AddCage() {
        cageObject = NGUITools.AddChild(gameObject, GamePrefabs.instance.cage);
        cage = true;
    }

    public virtual void ActivateOne() {
    }

    public bool CanBeActivatedOne() {
        // Caged candies never use the one-step activation.
        return !cage && CanBeActivatedInternal();
    }

    public virtual bool CanBeActivatedInternal() {
        return false;
    }

    public bool IsX2() {
        return x2;
    }
}
