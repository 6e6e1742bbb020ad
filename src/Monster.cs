/*
 * Drives one enemy that spawns at a random point along the top of the screen, follows a
 * seven-point Bezier arc to a random spot in the middle band, and then shuttles between the left
 * and right edges on paths whose shapes unlock as Main.Score rises. It also scores candy hits
 * against its collider. Control runs from Awake and Start to the first playing Update, which
 * starts the entry tween; that tween's completion calls SetMove, and every later tween ends in
 * CheckMonsterOutScreen, which re-arms the flags so the next Update chooses and starts another
 * path. The flags startMove, move, pathMove and startPath, together with posDistance and the
 * shared Main.Instance.rightSide, carry this state between frames and callbacks. The public
 * methods act on the candy saved by the collision handler, and ChangeStateAnim ends the monster by
 * flipping the side, asking for a new candy and destroying the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Monster : MonoBehaviour
{
    /// <summary>
    /// Sent as the payload of OnCandyShootHit when the candy lands in the central band of the
    /// collider; SHOOT_NORMAL is sent for an edge hit.
    /// </summary>
    private const string SHOOT_PERFECT = "PERFECT";
    private const string SHOOT_NORMAL = "NORMAL";
    /// <summary>
    /// World-space screen edges, filled in Awake. leftBorder and rightBorder sit 30 pixels in from
    /// each side, and CheckMonsterOutScreen compares the collider's outer edge against them.
    /// </summary>
    [SerializeField]
    private float topBorder;
    [SerializeField]
    private float botBorder;
    [SerializeField]
    private float rightBorder;
    [SerializeField]
    private float leftBorder;
    /// <summary>
    /// Point where the entry arc ends and where each edge-to-edge path starts. While it is still
    /// the zero vector, Update starts no path. CheckMonsterOutScreen overwrites it with the
    /// position at which the monster reached a border.
    /// </summary>
    [SerializeField]
    public Vector3 posDistance = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// World spawn point, which is also the first control point of the entry Bezier.
    /// </summary>
    [SerializeField]
    public Vector3 startPosTop;
    /// <summary>
    /// Shape of the next edge-to-edge tween. MoveType switches on it, and None or any unlisted
    /// value starts no tween.
    /// </summary>
    [SerializeField]
    private PathMoveAppear _pathType;
    /// <summary>
    /// Velocity state that GetCandy passes by reference to SmoothDamp.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    /// <summary>
    /// True until the first playing Update, which uses it up to start the entry tween.
    /// </summary>
    [SerializeField]
    private bool startMove = true;
    /// <summary>
    /// Works with move as a small state machine: move and pathMove both true asks Update to choose
    /// a shape, and move true with pathMove false asks Update to start the tween for that shape.
    /// </summary>
    [SerializeField]
    private bool pathMove = true;
    /// <summary>
    /// Stays true until SetMove runs after the entry tween. While it is true, the DiagonalDown tier
    /// in generatePathByPercentAndDistancePos returns Horizontal instead of a diagonal.
    /// </summary>
    [SerializeField]
    private bool startPath = true;
    [SerializeField]
    private bool move;
    [SerializeField]
    private float _angle;
    /// <summary>
    /// Fetched in Start; it drives the eat and die animation states.
    /// </summary>
    private Animator _monsterAnimator;
    /// <summary>
    /// Candy from the latest collision, read later by GetCandy and EatCandy.
    /// </summary>
    private GameObject _colObj;
    /// <summary>
    /// Static handle set in Awake; with several monsters alive it points at whichever ran Awake
    /// last.
    /// </summary>
    public static Monster Instance;
    private void Awake()
    {
        Instance = this;
        // DOTween is initialised here, before Update builds any tween.
        DOTween.Init();
        // Screen pixels become world units here. The 30-pixel inset on both sides keeps the
        // turning test slightly inside the visible edge.
        topBorder = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
        botBorder = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;
        rightBorder = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x;
        leftBorder = Camera.main.ScreenToWorldPoint(new Vector3(30, 0, 0)).x;    
       // Int Random.Range excludes its upper bound, so the spawn x is a pixel from 30 to
       // Screen.width - 41 on the top row, at depth 10 from the camera; on a 1080-pixel-wide
       // screen that is 30 to 1039.
       startPosTop = Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(30,Screen.width - 40),Screen.height, 10));
       transform.position = startPosTop;
    }
    private void Start() {     
        _monsterAnimator = GetComponent<Animator>();
        SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._bird);
        // Subscribes to OnMonsterPlayDieAnim so that posting that event switches the animator to
        // the die state.
        this.RegisterListener(EvenID.OnMonsterPlayDieAnim, (sender, param) => 
        {
          ChangeStateDie();
        });
    }
    // Update is called once per frame
    void Update()
    {     
        // Timing and all movement advance only while the game status is Playing.
        if(Main.Instance.GameStatus== GameState.Playing)
        {
          if(!Main.Instance.HowToPlay)
            {
             // Elapsed seconds since _startTimePlay go into Quest._second. Convert.ToInt32 rounds
             // the double and throws OverflowException beyond int range; that exception is logged,
             // so the frame carries on.
             try{
              Quest._second = System.Convert.ToInt32((System.DateTime.Now - Main.Instance._startTimePlay).TotalSeconds);
              }catch(System.OverflowException e){
                Debug.Log(e.ToString());
              }
          }
      // First playing frame: roll a weighted height band, turn it into a target point, and tween
      // there along a cubic Bezier sampled at seven points.
      if (startMove) {
       startMove = false;
       posDistance = generateDistancePosition(generateDistanceByPercent());
       // Starting right of, or level with, the target means the monster travels leftward
       // afterwards, so rightSide becomes true. Both control points shift span to the right so the
       // arc bulges outward on that side. For example, a start of (3, 5) and a target of (0, 1)
       // give distance 5, span 1.25, and controls (4.25, 5) and (1.25, 1).
       if(startPosTop.x>=posDistance.x)
       {        
           Main.Instance.rightSide = true;
           float span = Vector3.Distance(startPosTop,posDistance)/4;
           Vector3 controlPos1 = new Vector3(startPosTop.x +span, startPosTop.y);
           Vector3 controlPos2 = new Vector3(posDistance.x +span, posDistance.y);
           Vector3[] path = new Vector3[7];
           for(int i=0;i<path.Length;i++)
           {
                    // The t argument reduces to i/6, so the samples sit at t = 0, 1/6, ..., 1: the
                    // first equals the start, the last equals the target, and every z is the
                    // target depth.
                    path[i]= new Vector3(bezierat(startPosTop.x,controlPos1.x,controlPos2.x,posDistance.x,( ((InitScript.speedDefaultMonster/6)*i)/InitScript.speedDefaultMonster)),bezierat(startPosTop.y,controlPos1.y,controlPos2.y,posDistance.y,(((InitScript.speedDefaultMonster/6)*i)/InitScript.speedDefaultMonster)),posDistance.z); 
           }
           // Duration is InitScript.speedDefaultMonster seconds (not speed based), and CatmullRom
           // smooths between the samples. SetMove arms the first edge-to-edge path only when this
           // tween completes.
           transform.DOPath(path, InitScript.speedDefaultMonster, PathType.CatmullRom, PathMode.Sidescroller2D, 1, Color.green).SetEase(Ease.Linear).OnComplete(SetMove);
       }else{
           // Mirror case: the monster will head right afterwards, so both control points shift
           // span to the left.
           Main.Instance.rightSide = false;
           float span = Vector3.Distance(startPosTop,posDistance)/4;
           Vector3 controlPos1 = new Vector3(startPosTop.x -span, startPosTop.y);
           Vector3 controlPos2 = new Vector3(posDistance.x -span, posDistance.y);
           Vector3[] path = new Vector3[7];
           for(int i=0;i<path.Length;i++)
           {
              path[i]= new Vector3(bezierat(startPosTop.x,controlPos1.x,controlPos2.x,posDistance.x,((InitScript.speedDefaultMonster/6)*i)/InitScript.speedDefaultMonster),bezierat(startPosTop.y,controlPos1.y,controlPos2.y,posDistance.y,((InitScript.speedDefaultMonster/6)*i)/InitScript.speedDefaultMonster),posDistance.z); 
           }
           transform.DOPath(path, InitScript.speedDefaultMonster, PathType.CatmullRom, PathMode.Sidescroller2D, 1, Color.green).SetEase(Ease.Linear).OnComplete(SetMove);
       }
      }else if (move && pathMove) {             
            _angle = 0;
            _pathType = generatePathByPercentAndDistancePos(ChekPathMoveByScore(), posDistance);            
            pathMove = false;
      }
      // Clearing move first keeps later frames from starting a second tween over this one. Only
      // SetMove or a border hit sets it again.
      if (move && posDistance != new Vector3(0f, 0f, 0f)) {
        move = false;
        MoveType(posDistance);
      }
    }
  }
    /// <summary>
    /// Completion callback of the entry tween. The guard passes only once, because it clears
    /// pathMove and startPath. It draws the speed for later tweens and picks a shape while
    /// startPath is still true, so that first shape is never a diagonal.
    /// </summary>
    void SetMove()
    {       
     if (!move && pathMove && startPath) {
        pathMove = false;
        move = true;
        _angle = 0f;
        // The speed is stored in shared InitScript state, and every path tween in this class reads
        // it as its units-per-second speed until it is drawn again.
        InitScript.Instance._speedOfMonster = generateSpeedByPercent();
        _pathType = generatePathByPercentAndDistancePos(ChekPathMoveByScore(), posDistance);
            startPath = false;
     }
    }
    /// <summary>
    /// Starts the tween for _pathType. PathMoveAppear.None matches no case, so no tween starts and
    /// no completion callback re-arms movement.
    /// </summary>
    void MoveType(Vector3 distancePos) {
      switch (_pathType) {
        case PathMoveAppear.Horizontal:
             moveHorizontal(distancePos);
            break;
        case PathMoveAppear.SemicircleIn:
             moveSemicircleIn(distancePos);
            break;
        case PathMoveAppear.SemicircleOut:
             moveSemicircleOut(distancePos);
           break;
        case PathMoveAppear.OvanIn:
             moveOvalIn(distancePos);
           break;
        case PathMoveAppear.OvanOut:
             moveOvalOut(distancePos);
           break;
        case PathMoveAppear.Zigzag:
             moveZigzag(distancePos);
           break;
        case PathMoveAppear.DiagonalDown:
             moveDiagonalDown(distancePos);
           break;
        case PathMoveAppear.DiagonalUp:
             moveDiagonalUp(distancePos);
          break;
      }        
    }
    /// <summary>
    /// Straight run at constant height from distancePos to the inset edge the monster is heading
    /// for. SetSpeedBased makes the duration argument a speed in units per second.
    /// </summary>
    private void moveHorizontal(Vector3 distancePos) {
      // rightSide true means the monster is heading left, so the end x is the world x of pixel 30.
      if (Main.Instance.rightSide) {
         Vector3 [] movePath = new Vector3[2];
         movePath[0] = new Vector3(distancePos.x,distancePos.y,distancePos.z);
         Vector3 endPos = new Vector3 (Camera.main.ScreenToWorldPoint(new Vector3 (30, 0, 0)).x,distancePos.y,distancePos.z);
         movePath[1] = endPos;
          transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.Linear,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
         } else {
         Vector3 [] movePath = new Vector3[2];
         movePath[0] = new Vector3(distancePos.x,distancePos.y,distancePos.z);
         Vector3 endPos = new Vector3 (Camera.main.ScreenToWorldPoint(new Vector3 (Screen.width - 30, 0, 0)).x,distancePos.y,distancePos.z);
         movePath[1] = endPos;
         transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.Linear,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
       } 
    }
    /// <summary>
    /// Elliptical arc above the start line through points at 30° steps, with horizontal radius r
    /// and a smaller vertical radius r1, centred between distancePos and the screen edge in the
    /// direction of travel.
    /// </summary>
    private void moveSemicircleOut(Vector3 distancePos){
      if (Main.Instance.rightSide) {
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(30, 0, 0)).x, distancePos.y, distancePos.z);
            // The centre x is the midpoint between distancePos.x and the left screen edge (pixel
            // 0), while r is measured to the 30-pixel inset and gets 0.1 added. For example,
            // distancePos.x 2, a screen edge at -3 and an inset at -2.8 give centre -0.5, r 2.5,
            // r1 1.7, and a last point at -3.0.
            Vector3 centerPoint = new Vector3(distancePos.x - ((distancePos.x - Camera.main.ScreenToWorldPoint(new Vector3(0,0,0)).x)/2), distancePos.y, distancePos.z);
            float r = Mathf.Abs(distancePos.x - endPoint1.x)/2 + 0.1f;
            float r1 = Mathf.Abs(distancePos.x - endPoint1.x)/3 + 0.1f;
            Vector3 [] movePath = new Vector3[7];
            movePath[0] = new Vector3(distancePos.x, distancePos.y,distancePos.z);
            // Point k uses angle 30°·k, so x = centre ± r·cos and y = distancePos.y + r1·sin; √3/2
            // and 1/2 are cos 30° and sin 30°. Point 0 is distancePos itself, not the 0° point.
            movePath[1] = new Vector3(centerPoint.x + r * Mathf.Sqrt(3)/2 , r1/2 + distancePos.y,distancePos.z);
            movePath[2] = new Vector3(centerPoint.x + r/2, r1 * Mathf.Sqrt(3)/2 + distancePos.y,distancePos.z);
            movePath[3] = new Vector3(centerPoint.x , distancePos.y + r1,distancePos.z);
            movePath[4] = new Vector3(centerPoint.x - r/2, r1 * Mathf.Sqrt(3)/2 + distancePos.y,distancePos.z);
            movePath[5] = new Vector3(centerPoint.x - r * Mathf.Sqrt(3)/2, r1/2 + distancePos.y,distancePos.z);
            movePath[6] = new Vector3(centerPoint.x - r, distancePos.y,distancePos.z);
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.CatmullRom,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
      }else{
            // Heading right: the same arc mirrored, centred between distancePos.x and the right
            // screen edge, with points walking from left to right; r1 gets 0.2 here instead of
            // 0.1.
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 centerPoint = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - ((Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - distancePos.x)/2), distancePos.y, distancePos.z);
            float r = Mathf.Abs(endPoint1.x - distancePos.x)/2 + 0.1f;
            float r1 = Mathf.Abs(endPoint1.x - distancePos.x)/3 + 0.2f;
            Vector3 [] movePath = new Vector3[7];
            movePath[0] = new Vector3(distancePos.x, distancePos.y,distancePos.z);
            movePath[1] = new Vector3(centerPoint.x - r * Mathf.Sqrt(3)/2 , r1/2 + distancePos.y,distancePos.z);
            movePath[2] = new Vector3(centerPoint.x - r/2, r1 * Mathf.Sqrt(3)/2 + distancePos.y,distancePos.z);
            movePath[3] = new Vector3(centerPoint.x , distancePos.y + r1);
            movePath[4] = new Vector3(centerPoint.x + r/2, r1 * Mathf.Sqrt(3)/2 + distancePos.y,distancePos.z);
            movePath[5] = new Vector3(centerPoint.x + r * Mathf.Sqrt(3)/2, r1/2 + distancePos.y,distancePos.z);
            movePath[6] = new Vector3(centerPoint.x + r, distancePos.y,distancePos.z);
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.CatmullRom,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
      }
    }
    /// <summary>
    /// Same construction as moveSemicircleOut, but every vertical offset is negated so the arc dips
    /// below the start line. r1 is a third of the span minus 0.2, so the dip is shallower than the
    /// Out arc's rise.
    /// </summary>
    private void moveSemicircleIn(Vector3 distancePos) {
      if (Main.Instance.rightSide) {
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 centerPoint = new Vector3(distancePos.x - ((distancePos.x - Camera.main.ScreenToWorldPoint(new Vector3(0,0,0)).x)/2), distancePos.y, distancePos.z);
            // When the span is under 0.6 units, r1 becomes negative and the arc bends above the
            // line.
            float r1 = Mathf.Abs(distancePos.x - endPoint1.x)/3 - 0.2f;
            float r = Mathf.Abs(distancePos.x - endPoint1.x)/2 + 0.1f;
            Vector3 [] movePath = new Vector3[7];
            movePath[0] = new Vector3(distancePos.x, distancePos.y,distancePos.z);
            movePath[1] = new Vector3(centerPoint.x + r * Mathf.Sqrt(3)/2 , - r1/2 + distancePos.y,distancePos.z);
            movePath[2] = new Vector3(centerPoint.x + r/2, -r1 * Mathf.Sqrt(3)/2 + distancePos.y,distancePos.z);
            movePath[3] = new Vector3(centerPoint.x , distancePos.y - r1,distancePos.z);
            movePath[4] = new Vector3(centerPoint.x - r/2, -r1 * Mathf.Sqrt(3)/2 + distancePos.y,distancePos.z);
            movePath[5] = new Vector3(centerPoint.x - r * Mathf.Sqrt(3)/2, -r1/2 + distancePos.y,distancePos.z);
            movePath[6] = new Vector3(centerPoint.x - r, distancePos.y,distancePos.z);
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.CatmullRom,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
      }else {
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 centerPoint = new Vector3(endPoint1.x - (Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - distancePos.x)/2, distancePos.y, distancePos.z);
            float r1 = Mathf.Abs(endPoint1.x - distancePos.x)/3 - 0.2f;
            float r = Mathf.Abs(endPoint1.x - distancePos.x)/2 + 0.1f;
            Vector3 [] movePath = new Vector3[7];
            movePath[0] = new Vector3(distancePos.x, distancePos.y,distancePos.z);
            movePath[1] = new Vector3(centerPoint.x - r * Mathf.Sqrt(3)/2 , -r1/2 + distancePos.y,distancePos.z);
            movePath[2] = new Vector3(centerPoint.x - r/2, -r1 * Mathf.Sqrt(3)/2 + distancePos.y,distancePos.z);
            movePath[3] = new Vector3(centerPoint.x , distancePos.y - r1, distancePos.z);
            movePath[4] = new Vector3(centerPoint.x + r/2, -r1 * Mathf.Sqrt(3)/2 + distancePos.y,distancePos.z);
            movePath[5] = new Vector3(centerPoint.x + r * Mathf.Sqrt(3)/2, -r1/2 + distancePos.y,distancePos.z);
            movePath[6] = new Vector3(centerPoint.x + r, distancePos.y,distancePos.z);
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.CatmullRom,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
        }
    }
    /// <summary>
    /// One half of an ellipse with horizontal semi-axis R and vertical semi-axis R/3: |x| = R gives
    /// 0 and x = 0 gives R/3. Mathf.Sqrt returns NaN once |x| exceeds R.
    /// </summary>
    private float getYOfOval(float x,float R){
       return Mathf.Sqrt(R*R - x*x)/3;
    }
    /// <summary>
    /// Half-ellipse that dips below the start line, sampled at 21 points and smoothed with
    /// CatmullRom.
    /// </summary>
    private void moveOvalIn(Vector3 distancePos){
      if(Main.Instance.rightSide){
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 centerPoint = new Vector3(distancePos.x - ((distancePos.x - Camera.main.ScreenToWorldPoint(new Vector3(0,0,0)).x)/2), distancePos.y, distancePos.z);
            float r = Mathf.Abs(distancePos.x - endPoint1.x)/2 + 0.1f ;
            Vector3 [] movePath = new Vector3[21];
            // getYOfOval(r, r) is zero, so the first point sits exactly on distancePos.
            movePath[0] = new Vector3(distancePos.x, getYOfOval(r,r) + distancePos.y,distancePos.z);
            for(int i=1;i<movePath.Length;i++)
            {
                // movePath.Length/2 is integer 10, so step i moves r·i/10 along x, and the
                // argument to getYOfOval runs from -0.9r at i = 1, through 0 at i = 10, to r at i
                // = 20. With r = 2.5, i = 10 lands at centerPoint.x with a dip of 2.5/3 ≈ 0.83.
                movePath[i] = new Vector3(centerPoint.x+r - ((r *i) / (movePath.Length/2))  , distancePos.y - getYOfOval(-r + ((r *i) / (movePath.Length/2)),r), distancePos.z );
            }
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.CatmullRom,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);

      }else {
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 centerPoint = new Vector3(endPoint1.x - (Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - distancePos.x)/2, distancePos.y, distancePos.z);
            float r = Mathf.Abs(distancePos.x - endPoint1.x)/2 + 0.1f;
            Vector3 [] movePath = new Vector3[21];
            movePath[0] = new Vector3(distancePos.x, getYOfOval(r,r) + distancePos.y,distancePos.z); 
            for(int i=1;i<movePath.Length;i++)
            {
             movePath[i] = new Vector3(centerPoint.x - r + ((r *i) / (movePath.Length/2))  , distancePos.y - getYOfOval(-r + ((r *i) / (movePath.Length/2)),r), distancePos.z );
            }   
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.CatmullRom,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
      }
    }
    /// <summary>
    /// Same 21-point half-ellipse as moveOvalIn, but the vertical offset is added instead of
    /// subtracted, so the loop arcs above the line. r carries 0.5 extra instead of 0.1, which
    /// widens it.
    /// </summary>
    private void moveOvalOut(Vector3 distancePos){
        if(Main.Instance.rightSide){
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 centerPoint = new Vector3(distancePos.x - ((distancePos.x - Camera.main.ScreenToWorldPoint(new Vector3(0,0,0)).x)/2), distancePos.y, distancePos.z);
            float r = Mathf.Abs(distancePos.x - endPoint1.x)/2 + 0.5f;
            Vector3 [] movePath = new Vector3[21];
            movePath[0] = new Vector3(distancePos.x, getYOfOval(r,r) + distancePos.y,distancePos.z);
            for(int i=1;i<movePath.Length;i++)
            {
                movePath[i] = new Vector3(centerPoint.x+r - ((r *i) / (movePath.Length/2))  , getYOfOval(-r + ((r *i) / (movePath.Length/2)),r) + distancePos.y, distancePos.z );
            }
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.CatmullRom,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);

      }else {
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 centerPoint = new Vector3(endPoint1.x - (Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - distancePos.x)/2, distancePos.y, distancePos.z);
            float r = Mathf.Abs(distancePos.x - endPoint1.x)/2 + 0.5f;
            Vector3 [] movePath = new Vector3[21];
            movePath[0] = new Vector3(distancePos.x, getYOfOval(r,r) + distancePos.y,distancePos.z); 
            for(int i=1;i<movePath.Length;i++)
            {
             movePath[i] = new Vector3(centerPoint.x - r + ((r *i) / (movePath.Length/2))  , getYOfOval(-r + ((r *i) / (movePath.Length/2)),r) + distancePos.y, distancePos.z );
            }   
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.CatmullRom,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
      }

    }
    /// <summary>
    /// Straight climb at 20° (π/9) to the x of the inset edge. SetLoops(2, Yoyo) then runs the
    /// segment back to distancePos before the completion callback fires.
    /// </summary>
    private void moveDiagonalUp(Vector3 distancePos){
        if(Main.Instance.rightSide){
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 [] movePath = new Vector3[2];
            movePath[0] = distancePos;
            // Dividing by 1/tan(π/9) multiplies by tan 20° ≈ 0.364, so the rise is 0.364 times the
            // horizontal run; a 5-unit run climbs about 1.82 units.
            movePath[1] = distancePos - new Vector3 (distancePos.x - endPoint1.x, (distancePos.x - endPoint1.x) / (1/Mathf.Tan(Mathf.PI/9)) * -1, distancePos.z);
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.Linear,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(CheckMonsterOutNoReturn);
      }else {
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x, distancePos.y, 10f);
            Vector3 [] movePath = new Vector3[2];
            movePath[0] = distancePos;
            // Heading right, the run endPoint1.x - distancePos.x is positive, and the y term works
            // out to that run times tan 20°, so the line again climbs.
            movePath[1] = distancePos + new Vector3 (endPoint1.x - distancePos.x, (distancePos.x - endPoint1.x) / (1/Mathf.Tan(Mathf.PI/9)) * -1, distancePos.z);
           transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.Linear,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(CheckMonsterOutNoReturn);
      }
    }
    /// <summary>
    /// Same as moveDiagonalUp with the vertical sign reversed, so the outward leg falls 20° below
    /// horizontal before the yoyo loop brings it back.
    /// </summary>
    private void moveDiagonalDown(Vector3 distancePos){
        if(Main.Instance.rightSide){
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(30, 0, 0)).x, distancePos.y, distancePos.z);
            Vector3 [] movePath = new Vector3[2];
            movePath[0] = distancePos;
            movePath[1] = distancePos - new Vector3 ( (distancePos.x - endPoint1.x) * 1f, (distancePos.x - endPoint1.x) * 1f / (1/Mathf.Tan(Mathf.PI/9)), distancePos.z);
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.Linear,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(CheckMonsterOutNoReturn);
      }else {
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x, distancePos.y, 10f);
            Vector3 [] movePath = new Vector3[2];
            movePath[0] = distancePos;
            movePath[1] = distancePos + new Vector3 ((endPoint1.x - distancePos.x) * 1f, (distancePos.x - endPoint1.x) * 1f / (1/Mathf.Tan(Mathf.PI/9)), distancePos.z);
           transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.Linear,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(CheckMonsterOutNoReturn);
      }
    }
    /// <summary>
    /// Five-point saw path. movePath.Length/2 is integer 2, so x advances r·i/2 for i = 0..4 and
    /// ends 2r from the start, and odd points rise r/2 above the line, giving two peaks; with r =
    /// 2.5 the x offsets are 0, 1.25, 2.5, 3.75 and 5. It reads the posDistance field rather than
    /// the parameter, and these match because MoveType is called with posDistance.
    /// </summary>
    private void moveZigzag(Vector3 distancePos){
        if(Main.Instance.rightSide){
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(30, 0, 0)).x, distancePos.y, distancePos.z);
            float r = Mathf.Abs(distancePos.x - endPoint1.x)/2 + 0.1f ;
            Vector3 [] movePath = new Vector3[5];
            for (int i = 0; i < movePath.Length; i++)
            {
                movePath[i] = posDistance  - new Vector3(r * i / (movePath.Length/2), i % 2 == 0 ? 0 : -(r/2 * 1f));
            }
            transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.Linear,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
      }else {
            Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - 30, 0, 0)).x, distancePos.y, distancePos.z);
            float r = Mathf.Abs(endPoint1.x - distancePos.x)/2 + 0.1f ;
            Vector3 [] movePath = new Vector3[5];
            for (int i = 0; i < movePath.Length; i++)
            {
                movePath[i] = posDistance + new Vector3(r * i / (movePath.Length/2), i % 2 == 0 ? 0 : -(r/2 * -1));
            }
           transform.DOLocalPath(movePath,InitScript.Instance._speedOfMonster,PathType.Linear,PathMode.Sidescroller2D,10,Color.green).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(CheckMonsterOutNoReturn);
      }
    }
   /// <summary>
   /// Parameterless wrapper so the bool-returning border check fits DOTween's OnComplete callback.
   /// </summary>
   private void CheckMonsterOutNoReturn()
   {
    CheckMonsterOutScreen();
   }
    /// <summary>
    /// Tests the collider's outer edge against the inset borders. On a hit it re-arms move and
    /// pathMove, points rightSide away from that border, and stores the current position as the
    /// next path's start, so the next Update picks and starts a fresh path. If neither border is
    /// reached, nothing changes and the monster stays where the tween left it.
    /// </summary>
    private bool CheckMonsterOutScreen() {
       if (transform.position.x - GetComponent<Collider2D>().bounds.size.x/2 <= leftBorder) {
      _angle = 0f;       
      move = true;
      pathMove = true;
      Main.Instance.rightSide = false;
      posDistance = new Vector3(transform.position.x, transform.position.y, transform.position.z);
    } else if (transform.position.x + GetComponent<Collider2D>().bounds.size.x/2 >= rightBorder) {
      _angle = 0f;
      move = true;
      pathMove = true;
      Main.Instance.rightSide = true;
      posDistance = new Vector3(transform.position.x, transform.position.y, transform.position.z );
    }
    
    // Returns the shared rightSide, which CheckMonsterOutNoReturn discards.
    return Main.Instance.rightSide;
  }
  /// <summary>
  /// Weighted speed roll. Int Random.Range excludes its upper bound, so seed is 0..98: 3.6 covers 5
  /// values, each step of 0.6 from 4.2 to 9.0 covers 10, and 9.6 covers 95..98. A seed of 40, for
  /// example, gives 6.
  /// </summary>
  private float generateSpeedByPercent() {
    float randSpeed = 0f;
    int seed = Random.Range(0,99);
    if(0<=seed && seed < 5 )
    {
        randSpeed = 3.6f;
    }else if(5<=seed && seed< 15)
    {
        randSpeed = 4.2f;
    }else if(15<=seed && seed< 25)
    {
        randSpeed = 4.8f;
    }else if(25<=seed && seed< 35)
    {
        randSpeed = 5.4f;
    }else if(35<=seed && seed< 45)
    {
        randSpeed = 6f;
    }else if(45<=seed && seed< 55)
    {
        randSpeed = 6.6f;
    }else if(55<=seed && seed< 65)
    {
        randSpeed = 7.2f;
    }else  if(65<=seed && seed< 75)
    {
        randSpeed = 7.8f;
    }
    else if(75<=seed && seed< 85)
    {
        randSpeed = 8.4f;
    }
    else if(85<=seed && seed< 95)
    {
        randSpeed = 9f;
    }
    else if(95<=seed)
    {
        randSpeed = 9.6f;
    }
    return randSpeed;
  }

  /// <summary>
  /// Turns a height band into a world point at depth 10. x is uniform in the middle 35–65% of the
  /// width, and y = height·f + 0..49 pixels + height/5, where f rises from 0.15 to 0.40 across the
  /// bands. On a 1920-pixel-tall screen the first band covers pixel rows 672 to 721.
  /// </summary>
  private Vector3 generateDistancePosition(Distance distanceType) {
    Vector3 _distancePos = new Vector3(0f, 0f, 0f);
    switch (distanceType) {
      case Distance.Distance151to200:
        _distancePos = Camera.main.ScreenToWorldPoint(new Vector3 (Random.Range(Screen.width * 0.35f, Screen.width * 0.65f), Screen.height*0.15f + Random.Range(0, 50) + Screen.height/5, 10));
        break;
      case Distance.Distance201to250:
        _distancePos = Camera.main.ScreenToWorldPoint(new Vector3 (Random.Range(Screen.width * 0.35f, Screen.width * 0.65f), Screen.height*0.20f + Random.Range(0, 50)+ Screen.height/5, 10));
        break;
      case Distance.Distance251to300:
        _distancePos = Camera.main.ScreenToWorldPoint(new Vector3 (Random.Range(Screen.width * 0.35f, Screen.width * 0.65f), Screen.height*0.25f + Random.Range(0, 50) + Screen.height/5, 10));
        break;
      case Distance.Distance301to350:
        _distancePos = Camera.main.ScreenToWorldPoint(new Vector3 (Random.Range(Screen.width * 0.35f, Screen.width * 0.65f), Screen.height*0.30f + Random.Range(0,50) + Screen.height/5, 10));
        break;
      case Distance.Distance351to400:
        _distancePos = Camera.main.ScreenToWorldPoint(new Vector3 (Random.Range(Screen.width * 0.35f, Screen.width * 0.65f), Screen.height*0.35f + Random.Range(0, 50) + Screen.height/5, 10));
        break;
      case Distance.Distance401to450:
        _distancePos = Camera.main.ScreenToWorldPoint(new Vector3 (Random.Range(Screen.width * 0.35f, Screen.width * 0.65f), Screen.height*0.4f + Random.Range(0,50) + Screen.height/5, 10));
        break;
    }
    return _distancePos;
  }
  /// <summary>
  /// Seeds 0..98 map to the six bands with weights 25, 20, 15, 20, 15 and 4 out of 99.
  /// </summary>
  private Distance generateDistanceByPercent() {
    int seed = Random.Range(0,99);
    Distance result = Distance.None;
    if(0<=seed && seed < 25 )
    {
        result = Distance.Distance151to200;
    }else if(25<=seed && seed< 45)
    {
        result = Distance.Distance201to250;
    }else if(45<=seed && seed< 60)
    {
        result = Distance.Distance251to300;
    }else if(60<=seed && seed< 80)
    {
        result = Distance.Distance301to350;
    }else if(80<=seed && seed< 95)
    {
        result = Distance.Distance351to400;
    }else if(95<=seed)
    {
       result = Distance.Distance401to450;
    }
    return result;
  }

  /// <summary>
  /// Score tier: below 50 only horizontal runs, and each further 50 points opens the next tier, up
  /// to DiagonalDown at 200 and beyond. The tier is a ceiling; the pickers below roll a shape
  /// within it.
  /// </summary>
  private PathMoveAppear ChekPathMoveByScore() {
    PathMoveAppear  result = PathMoveAppear.None;
    if (Main.Score < 50) {
      result = PathMoveAppear.Horizontal;
    } else if (Main.Score >= 50 && Main.Score < 100) {
      result = PathMoveAppear.SemicircleIn;
    } else if (Main.Score >= 100 && Main.Score < 150) {
       result = PathMoveAppear.OvanIn;
    } else if (Main.Score >= 150 && Main.Score < 200) {

      result = PathMoveAppear.Zigzag;
    } else if (Main.Score >= 200) {
    
      result = PathMoveAppear.DiagonalDown;
    }
    return  result;
  }
  /// <summary>
  /// Rolls a shape within the given tier from fixed seed bands, with no check of vertical room. In
  /// the Zigzag tier, for example, seeds 0..59 give Horizontal, and the following bands of ten give
  /// SemicircleIn, SemicircleOut, OvanIn and Zigzag.
  /// </summary>
  private PathMoveAppear generatePathByPercent(PathMoveAppear pathMove)
  {
    PathMoveAppear result = PathMoveAppear.None;
    switch (pathMove) {
      case PathMoveAppear.Horizontal:
        result = PathMoveAppear.Horizontal;
        break;
      case PathMoveAppear.SemicircleIn:
       int seed = Random.Range(0,99);
        //kiem tra dk input de generate Path
        if(0<=seed && seed < 70 ) // thang
        {
            result = PathMoveAppear.Horizontal;
        }else if(70<seed && seed< 85){
            result = PathMoveAppear.SemicircleIn;
        }else if(85<=seed && seed<99){
            result = PathMoveAppear.SemicircleOut;
        }
      break;
      case PathMoveAppear.OvanIn:
       int seed1 = Random.Range(0,99);
        //kiem tra dk input de generate Path
        if(0<=seed1 && seed1 < 60 ) // thang
        {
            result = PathMoveAppear.Horizontal;
        }else if (60<=seed1 && seed1 < 70 ) {
             result = PathMoveAppear.SemicircleIn;
        } else if(70<=seed1 && seed1< 80){
            result = PathMoveAppear.SemicircleOut;
        }else if (80<=seed1 && seed1 <=99) {
        }
        
      break;

      case PathMoveAppear.Zigzag:
       int seed2 = Random.Range(0,99);
        //kiem tra dk input de generate Path
        if(0<=seed2 && seed2 < 60 ) // thang
        {
            result = PathMoveAppear.Horizontal;
        }else if (60<=seed2 && seed2 < 70 ) {
             result = PathMoveAppear.SemicircleIn;
        } else if(70<=seed2 && seed2< 80){
            result = PathMoveAppear.SemicircleOut;
        }else if (80<=seed2 && seed2 < 90) {
            result = PathMoveAppear.OvanIn;
        } else if (90<=seed2 && seed2<=99) {
            result = PathMoveAppear.Zigzag;
        }
      break;

      case PathMoveAppear.DiagonalDown:
      int seed3= Random.Range(0,99);
        //kiem tra dk input de generate Path
        if(0<=seed3 && seed3 < 45 ) // thang
        {
            result = PathMoveAppear.Horizontal;
        }else if (45<=seed3 && seed3 < 55 ) {
             result = PathMoveAppear.SemicircleIn;
        } else if(55<=seed3 && seed3< 65){
            result = PathMoveAppear.SemicircleOut;
        }else if (65<=seed3 && seed3 < 75) {
            result = PathMoveAppear.OvanIn;
        } else if ((75<=seed3 && seed3< 80)) {
            result = PathMoveAppear.Zigzag;
        } else if (80<=seed3 && seed3<90) {
            result = PathMoveAppear.DiagonalDown;
        } else if (90<=seed3 && seed3<=99) {
            result = PathMoveAppear.DiagonalUp;
        }
       break;
    }
    return result;
  }
  /// <summary>
  /// Rolls a shape within the tier and falls back when the shape would leave the playfield. k
  /// estimates the shape's vertical reach: a third of the horizontal gap from distancePos to the
  /// screen edge in the direction of travel, plus 0.5. There is room below when distancePos.y - k
  /// stays at least 1.5 above InitScript.startPos.y (the OvanIn tier drops the 1.5 margin), and
  /// room above when distancePos.y + k stays more than 1 unit under the top of the screen.
  /// </summary>
  private PathMoveAppear generatePathByPercentAndDistancePos(PathMoveAppear pathMove, Vector3 distancePos){
   PathMoveAppear result = PathMoveAppear.None;
   float k;
    if (Main.Instance.rightSide)
     {
      // For example, distancePos.x 2 with the left screen edge at -3 gives k = 5/3 + 0.5 ≈ 2.17.
      Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x, distancePos.y, distancePos.z);
      k = Mathf.Abs(distancePos.x - endPoint1.x) / 3  + 0.5f;
     }else{
      Vector3 endPoint1 = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x, distancePos.y, distancePos.z);
      k = Mathf.Abs(endPoint1.x - distancePos.x) / 3  + 0.5f ;
     }

    switch (pathMove) {
      case PathMoveAppear.Horizontal:
        result = PathMoveAppear.Horizontal;
        break;
      case PathMoveAppear.SemicircleIn:
       int seed = Random.Range(0,99);
        // 70 of the 99 seeds go straight. Seeds 70..84 prefer a dip below and seeds 85..98 prefer
        // a rise above; each tries the other direction next and falls back to Horizontal when
        // neither has room.
        if(0<=seed && seed < 70 ) // thang
        {
            result = PathMoveAppear.Horizontal;
        }else if(70<=seed && seed< 85){
            if(distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.SemicircleIn;                
            }else if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.SemicircleOut;
            }else{
                result = PathMoveAppear.Horizontal;
            }
        }else if(85<=seed && seed<=99){
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.SemicircleOut;
            }else if(distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.SemicircleIn;                
            }else{
                result = PathMoveAppear.Horizontal;
            }
        }
      break;
      case PathMoveAppear.OvanIn:
       int seed1 = Random.Range(0,99);

        if(0<=seed1 && seed1 < 60 ) // thang
        {
            result = PathMoveAppear.Horizontal;
        }else if (60<=seed1 && seed1 < 70 ) {
          if(distancePos.y - k >= InitScript.startPos.y){
                result = PathMoveAppear.SemicircleIn;                
            }else if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.SemicircleOut;
            }else{
                result = PathMoveAppear.Horizontal;
            }
        } else if(70<=seed1 && seed1< 80){
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.SemicircleOut;
            }else if(distancePos.y - k >= (InitScript.startPos.y)){
                result = PathMoveAppear.SemicircleIn;                
            }else{
                result = PathMoveAppear.Horizontal;
            }
        }else if (80<=seed1 && seed1 <=99) {
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.OvanIn;
            }else if(distancePos.y - k >= InitScript.startPos.y){
                result = PathMoveAppear.OvanIn;                
            }else{
                result = PathMoveAppear.Horizontal;
            }
          }
      break;

      case PathMoveAppear.Zigzag:
      int seed2 = Random.Range(0,99);
       if(0<=seed2 && seed2 < 60 ) // thang
        {
            result = PathMoveAppear.Horizontal;
        }else if (60<=seed2 && seed2 < 70 ) {
              if(distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.SemicircleIn;                
            }else if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.SemicircleOut;
            }else{
                result = PathMoveAppear.Horizontal;
            }
        } else if(70<=seed2 && seed2< 80){
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.SemicircleOut;
            }else if(distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.SemicircleIn;                
            }else{
                result = PathMoveAppear.Horizontal;
            }
        }else if (80<=seed2 && seed2 < 90) {
             if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.OvanIn;
            }else if(distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.OvanIn;                
            }else{
                result = PathMoveAppear.Horizontal;
            }
        } else if (90<=seed2 && seed2<=99) {
            // Zigzag is allowed only when there is room both above and below at once; otherwise
            // the run is horizontal.
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1 && distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.Zigzag;
            }else{
                result = PathMoveAppear.Horizontal;
            }
        }
      break;

      case PathMoveAppear.DiagonalDown:
      int seed3= Random.Range(0,99);
        //kiem tra dk input de generate Path
         if(0<=seed3 && seed3 < 45 ) // thang
        {
            result = PathMoveAppear.Horizontal;
        }else if (45<=seed3 && seed3 < 55 ) {
            if(distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.SemicircleIn;                
            }else if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.SemicircleOut;
            }else{
                result = PathMoveAppear.Horizontal;
            }
        } else if(55<=seed3 && seed3< 65){
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.SemicircleOut;
            }else if(distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.SemicircleIn;                
            }else{
                result = PathMoveAppear.Horizontal;
            }
        }else if (65<=seed3 && seed3 < 75) {
            // Room above gives the rising OvanOut; failing that, room below gives the dipping
            // OvanIn.
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1){
                result = PathMoveAppear.OvanOut;
            }else if(distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.OvanIn;                
            }else{
                result = PathMoveAppear.Horizontal;
            }
        } else if ((75<=seed3 && seed3< 80)) {
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1 && distancePos.y - k >= (InitScript.startPos.y + 1.5f)){
                result = PathMoveAppear.Zigzag;
            }else{
                result = PathMoveAppear.Horizontal;
            }
        } else if (80<=seed3 && seed3<90) {
            // Diagonals are held back while startPath is true, which is the case for the pick
            // SetMove makes right after the entry tween. Later picks choose DiagonalUp when there
            // is room above and DiagonalDown when there is room below, and the 90..98 band checks
            // below first.
            if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1 )
            {
                 if(startPath)
                 {
                   result = PathMoveAppear.Horizontal;
                 }else{
                   result = PathMoveAppear.DiagonalUp;
                 }
            }else if(distancePos.y - k >= (InitScript.startPos.y + 1.5f))
            {
                 if(startPath)
                 {
                   result = PathMoveAppear.Horizontal;
                 }else{
                   result = PathMoveAppear.DiagonalDown;
                 }
            }else{
                result = PathMoveAppear.Horizontal;
            }
        } else if (90<=seed3 && seed3<=99) {
          if(distancePos.y - k >= (InitScript.startPos.y + 1.5f))
          {
             if(startPath)
             {
               result = PathMoveAppear.Horizontal;
             }else{
               result = PathMoveAppear.DiagonalDown;
             }
          }else if(distancePos.y + k < Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 1)
          {
             if(startPath)
             {
               result = PathMoveAppear.Horizontal;
             }else{
               result = PathMoveAppear.DiagonalUp;
             }
          }else{
            result = PathMoveAppear.Horizontal;
          }
        }
       break;
    }
    return result;
  }
  /// <summary>
  /// Collision callback written as a coroutine, which Unity runs for IEnumerator message handlers.
  /// Every collision stores the other object, starts the eat animation, pauses this monster's
  /// tweens and makes its box collider a trigger. Scoring follows only for objects tagged Candy
  /// while the game is Playing; any other collision leaves the monster paused as a trigger.
  /// </summary>
  IEnumerator OnCollisionEnter2D(Collision2D col) {
    _colObj = col.gameObject;
    _monsterAnimator.SetBool("eat", true);
    transform.DOPause();
    GetComponent<BoxCollider2D>().isTrigger = true;
    if (col.gameObject.tag == "Candy" && Main.Instance.GameStatus ==  GameState.Playing   ) {
      // Only the first contact point decides the hit quality, through its x distance from the
      // collider centre.
      Vector3 contactPoint = col.contacts[0].point;
      SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._getScore);
      // Perfect band: the central 75% of the collider width, within 0.375 widths of the centre.
      // For a 2-unit-wide collider centred at 0 that is -0.75 < x < 0.75.
      if (contactPoint.x > GetComponent<Collider2D>().bounds.center.x -   GetComponent<Collider2D>().bounds.size.x/2 *0.75 && contactPoint.x < GetComponent<Collider2D>().bounds.center.x + GetComponent<Collider2D>().bounds.size.x/2 *0.75) {
       // A perfect that is the first score of a non-tutorial game is reported through
       // Quest.AddPerfectInStart.
       if(Main.Score==0 && !Main.Instance.HowToPlay)
       {
         Quest.AddPerfectInStart();
       }
       // Both branches make the same increment and set getPerfectInRow, so every perfect outside
       // the tutorial lengthens Quest._perfectInRow; only the normal-hit branch below resets it.
       if(0 == Main.Score && !Main.Instance.getPerfectInRow )
       {
        if(!Main.Instance.HowToPlay)
         {
          Quest._perfectInRow++;
         }
        Main.Instance.getPerfectInRow = true;
       }else if (Main.Instance.getPerfectInRow || (Main.Score > 0 && !Main.Instance.getPerfectInRow)) {
            if(!Main.Instance.HowToPlay)
        {
          Quest._perfectInRow++;
        }
        Main.Instance.getPerfectInRow = true;
       }
        Main.Instance.perfectCount++;
        ManageUI.Instance.DisplayGetScorePerfect();
        // perfectCount has just been incremented, so consecutive perfects pay 3, 4, 5 and so on;
        // the third in a row adds 3 + 2 = 5. The same amount feeds each Quest counter below.
        Main.Score = Main.Score + 3 + (Main.Instance.perfectCount - 1);
         if(!Main.Instance.HowToPlay){
              //new quest
           Quest._scorePerSescond += 3 + (Main.Instance.perfectCount - 1);
           Quest._minScore += 3 + (Main.Instance.perfectCount - 1);
           if(!Main.Instance.getMinScoreEachGame && Quest._minScore >= QuestManager.missions._minScore)
           {
             Quest.AddTotalMinScore(QuestManager.missions._minScore);
             Main.Instance.getMinScoreEachGame = true;
           }
           Quest._scoreCount += 3 + (Main.Instance.perfectCount - 1);
           Quest.AddTotalScore(3 + (Main.Instance.perfectCount - 1));
           Quest._perfectCount++;

           Quest.AddTotalPerfect();
        }
        //check user get gem
        if (Main.Score >= Main.Instance.targetScore) {
          Main.Instance.targetScore += 10;
          this.PostEvent(EvenID.OnUserGetGem);
          }
       //check user get pre score
       if (Main.Score == PlayerPrefs.GetInt("PREVIOUS_SCORE")) {
           this.PostEvent(EvenID.OnUserGetPreviousScore);
       }
      //check user get high score
      if ((Main.Score > PlayerPrefs.GetInt("BEST_SCORE")) && !Main.Instance.getNewHightScore) {
          Main.Instance.getNewHightScore = true;
          SoundBase.Instance._soundBase.PlayOneShot(SoundBase.Instance._getHighScore);
          this.PostEvent(EvenID.OnUserGetHighScore);
      }
      //set score highest
      if (!PlayerPrefs.HasKey("BEST_SCORE") || (PlayerPrefs.HasKey("BEST_SCORE") && (Main.Score > PlayerPrefs.GetInt("BEST_SCORE")))) {
          Debug.Log("diem la"+Main.Score);
          PlayerPrefs.SetInt("BEST_SCORE", Main.Score);
      }
      //if get average score
      if((PlayerPrefs.GetInt("TOTAL_SCORE")>0 && PlayerPrefs.GetInt("COUNT_TIME_PLAY")>0)) {
        int averageScore = PlayerPrefs.GetInt("TOTAL_SCORE")/PlayerPrefs.GetInt("COUNT_TIME_PLAY");
        //event for getting average score        
        if(Main.Score == averageScore) {
            //throw event
           this.PostEvent(EvenID.OnUserGetAverageScore, averageScore); 
        }
      }
        this.PostEvent(EvenID.OnCandyShootHit, SHOOT_PERFECT);
        ManageUI.Instance.DisplayFlash();
        this.PostEvent(EvenID.OnUserGetPerfect);
        // Waiting zero seconds still suspends the coroutine until a later frame, before respawn is
        // flagged and the candy's velocity is cleared.
        yield return new WaitForSeconds(0f);
        Main.Instance.respawn = true;
        col.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
      }else if ((contactPoint.x < GetComponent<Collider2D>().bounds.center.x - GetComponent<Collider2D>().bounds.size.x/2 *0.2) || (contactPoint.x > GetComponent<Collider2D>().bounds.center.x + GetComponent<Collider2D>().bounds.size.x/2 *0.2)) {
        Main.Instance.getPerfectInRow = false;
        Quest._perfectInRow = 0;
        Main.Instance.perfectCount = 0;
        Main.Score++;
        if(!Main.Instance.HowToPlay){
         Quest._scorePerSescond ++;
         Quest._minScore ++;
        if(!Main.Instance.getMinScoreEachGame && Quest._minScore >= QuestManager.missions._minScore)
         {
             Quest.AddTotalMinScore(QuestManager.missions._minScore);
             Main.Instance.getMinScoreEachGame = true;
         }
         Quest._scoreCount ++;
         Quest.AddTotalScore(1);
        }
        //check user get gem
        if (Main.Score >= Main.Instance.targetScore) {
          Main.Instance.targetScore += 10;
          this.PostEvent(EvenID.OnUserGetGem);
        }
        //check user get pre score
        if (Main.Score == PlayerPrefs.GetInt("PREVIOUS_SCORE")) {
           this.PostEvent(EvenID.OnUserGetPreviousScore);
       }
       //check user get high score
      if ((Main.Score > PlayerPrefs.GetInt("BEST_SCORE")) && !Main.Instance.getNewHightScore) {
          // Unlike the perfect branch, no high-score sound is played here.
          Main.Instance.getNewHightScore = true;
          this.PostEvent(EvenID.OnUserGetHighScore);
      }
      //set score highest
      if (!PlayerPrefs.HasKey("BEST_SCORE") || (PlayerPrefs.HasKey("BEST_SCORE") && (Main.Score > PlayerPrefs.GetInt("BEST_SCORE")))) {
          PlayerPrefs.SetInt("BEST_SCORE", Main.Score);
      }
       //if get average score
      if((PlayerPrefs.GetInt("TOTAL_SCORE")>0 && PlayerPrefs.GetInt("COUNT_TIME_PLAY")>0)) {
        int averageScore = PlayerPrefs.GetInt("TOTAL_SCORE")/PlayerPrefs.GetInt("COUNT_TIME_PLAY");
        //event for getting average score
        if(Main.Score == averageScore) {
            //throw event
           this.PostEvent(EvenID.OnUserGetAverageScore, averageScore); 
        }
      }
        this.PostEvent(EvenID.OnCandyShootHit, SHOOT_NORMAL);
        yield return new WaitForSeconds(0f);
        Main.Instance.respawn = true;
        col.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
      }
    }
  }

  /// <summary>
  /// Snaps the stored candy onto the monster: SmoothDamp from a position to the same position
  /// returns that position. It expects _colObj to have been set by an earlier collision.
  /// </summary>
  public void GetCandy() {
    _colObj.transform.position = Vector3.SmoothDamp(GetComponent<Transform>().position, GetComponent<Transform>().position,ref velocity,0.04f);
  }

  public void EatEffect() {
    Debug.Log("hahah");
    // Loads the prefab from a Resources folder by path and spawns it at the monster with no
    // rotation; PreEatEffect and EatCandy follow the same pattern.
    Instantiate(Resources.Load("Effect/ExplosionEat"), transform.position, Quaternion.identity);
  }
  public void PreEatEffect() {
    Instantiate(Resources.Load("Effect/PowerEffect"), transform.position, Quaternion.identity);
  }
  /// <summary>
  /// The break effect is chosen by the selected candy's effect name under Effect/CandyBreak/.
  /// Destroying the candy and turning the trigger off undoes what OnCollisionEnter2D set, while the
  /// tweens stay paused.
  /// </summary>
  public void EatCandy() {
    string effectName = CandyDataManager.Instance.GetCurrentEffect(CandyDataManager.Instance.GetCurrentSelectCandy());
    Debug.Log(effectName);
    Instantiate(Resources.Load("Effect/CandyBreak/" + effectName), transform.position, Quaternion.identity);
    
    Destroy(_colObj);
    GetComponent<BoxCollider2D>().isTrigger = false;
  }
  /// <summary>
  /// Reached through the OnMonsterPlayDieAnim listener registered in Start.
  /// </summary>
  public void ChangeStateDie()
  {
    _monsterAnimator.SetBool("die",true);

  }
  public void StartEventOverGame()
  {
    // Posts OnCandyShootFall with no payload.
    this.PostEvent(EvenID.OnCandyShootFall);
  }
  /// <summary>
  /// Resumes this monster's paused tweens, flips the shared rightSide, requests a new candy with
  /// OnRespawnCandy, and then destroys this monster.
  /// </summary>
  public void ChangeStateAnim()
  {
    transform.DOPlay();
    if(!Main.Instance.rightSide)
    {
        Main.Instance.rightSide = true;
    }else{
        Main.Instance.rightSide = false;
    }
    Debug.Log(Main.Instance.rightSide);
    this.PostEvent(EvenID.OnRespawnCandy);
    Destroy(gameObject);
  }
  /// <summary>
  /// One coordinate of a cubic Bezier with endpoints a and d and controls b and c, using Bernstein
  /// weights; t = 0 returns a and t = 1 returns d. For a = 0, b = 1, c = 1, d = 0 at t = 0.5 the
  /// result is 0.375 + 0.375 = 0.75.
  /// </summary>
  private float bezierat(float a, float b,float c, float d, float t)
  {
   return Mathf.Pow(1-t,3)*a + 3*t*Mathf.Pow(1-t,2)*b + 3*Mathf.Pow(t,2)*(1-t)*c + Mathf.Pow(t,3)*d;
  }
}
