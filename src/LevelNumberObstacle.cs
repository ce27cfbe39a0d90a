/*
 * Drives one numbered block: it shows its remaining count on every child TextMesh, colours itself
 * by that count, and loses one per bullet hit until it reaches zero and is destroyed with an
 * explosion. SetIndex receives the slot's NumberData from LevelNumberObstacleArray and sets the
 * starting number. In play mode, with a Rigidbody and the Move type, it also starts a looping
 * DOTween move. OnCollisionEnter handles bullet and ground contacts, and bullet hits add a
 * knockback chosen by GTData.Mode. The tween fields are shared between SetIndex and the collision
 * handler, so a hit can stop motion that is already running.
 */
using DG.Tweening;
using MMO.Framework;
using MMO.Framework.Resource;
using UnityEngine;

public class LevelNumberObstacle : MonoBehaviour
{
    /// <summary>
    /// Colour per remaining count: Color1 for 1 through Color7 for 7, and Color8 for any other
    /// nonzero count, such as 8 or more.
    /// </summary>
    public static Color32 Color1 = new Color32(97, 229, 45, 255);
    public static Color32 Color2 = new Color32(251, 222, 30, 255);
    public static Color32 Color3 = new Color32(255, 180, 58, 255);
    public static Color32 Color4 = new Color32(238, 65, 65, 255);
    public static Color32 Color5 = new Color32(223, 10, 214, 255);
    public static Color32 Color6 = new Color32(66, 13, 206, 255);
    public static Color32 Color7 = new Color32(0, 28, 136, 255);
    public static Color32 Color8 = new Color32(128, 0, 128, 255);

    private TextMesh[] currentTextMeshs;

    private int currentIndex;
    /// <summary>
    /// Remaining hits. It starts at data.number and drops by one on each bullet contact.
    /// </summary>
    private int currentNumber;

    private MeshRenderer meshRenderer;

    private LevelNumberObstacleData.NumberData data;

    private Tweener tweener;
    private Rigidbody rb;

    private bool hasCollision;

    /// <summary>
    /// Short knockback tween, kept apart from tweener so a new hit can cancel an unfinished push
    /// without touching the Move tween.
    /// </summary>
    private Tweener pushTweener;

    private void Awake()
    {
        this.currentTextMeshs = this.GetComponentsInChildren<TextMesh>();
        this.meshRenderer = this.GetComponent<MeshRenderer>();
        this.rb = this.GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (data == null)
            return;
    }

    public void SetIndex(int index, LevelNumberObstacleData.NumberData data)
    {
        currentIndex = index;
        this.data = data;
        currentNumber = data.number;
        SetNumber(currentNumber);

        // Skipped outside play mode, so rows generated in the editor show numbers and colours but
        // start no physics or tweens.
        if (rb != null && Application.isPlaying)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;

            switch (data.movementType)
            {
                case LevelObstacleMovementType.None:
                case LevelObstacleMovementType.RandomForce:
                case LevelObstacleMovementType.AngularVelocity:
                    {

                    }
                    break;
                case LevelObstacleMovementType.Move:
                    {
                        // Y position and all rotation are frozen, so the tween slides the block
                        // only in the X–Z plane.
                        rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

                        if(data.movementEaseType != Ease.INTERNAL_Custom)
                        {
                        // The target is relative to the position at setup: an endValue of (2,0,0)
                        // moves a block at x = 1 to x = 3. movementLoops and movementLoopType
                        // decide how the move repeats.
                        tweener = rb.DOMove(transform.position + data.movementEndValue, data.movementDuration).
                        SetLoops(data.movementLoops, data.movementLoopType).
                        SetEase(data.movementEaseType);
                        }
                        else
                        {
                        // With Ease.INTERNAL_Custom, the later SetEase(curve) call takes the
                        // easing from movementCurve.
                        tweener = rb.DOMove(transform.position + data.movementEndValue, data.movementDuration).
                        SetLoops(data.movementLoops, data.movementLoopType).
                        SetEase(data.movementEaseType).
                        SetEase(data.movementCurve);
                        }
                    }
                    break;
            }
        }
    }

    public void SetNumber(int number)
    {
        // Fetched lazily in case Awake has not run yet, which would leave these references null.
        if(currentTextMeshs == null)
        {
            this.currentTextMeshs = this.GetComponentsInChildren<TextMesh>();
        }

        if(meshRenderer == null)
        {
            meshRenderer = GetComponent<MeshRenderer>();
        }

        for (int a = 0; a < currentTextMeshs.Length; a++)
        {
            currentTextMeshs[a].text = number.ToString();
        }

        if(Application.isPlaying && number == 0)
        {
            // Unity defers Destroy to the end of the frame, so the material update below and the
            // caller's explosion code still run on this object.
            Destroy(this.gameObject);
        }

        // Switches on the field currentNumber, not the parameter, so callers in this class set the
        // field first and pass it in. A count of 0 keeps the previous material.
        switch (currentNumber)
        {
            case 0:
                {
                }
                break;
            case 1:

                this.meshRenderer.material = GTWorld.GetMaterialByColor(Color1);
                break;
            case 2:
                this.meshRenderer.material = GTWorld.GetMaterialByColor(Color2);
                break;
            case 3:
                this.meshRenderer.material = GTWorld.GetMaterialByColor(Color3);
                break;
            case 4:
                this.meshRenderer.material = GTWorld.GetMaterialByColor(Color4);
                break;
            case 5:
                this.meshRenderer.material = GTWorld.GetMaterialByColor(Color5);
                break;
            case 6:
                this.meshRenderer.material = GTWorld.GetMaterialByColor(Color6);
                break;
            case 7:
                this.meshRenderer.material = GTWorld.GetMaterialByColor(Color7);
                break;
            default:
                this.meshRenderer.material = GTWorld.GetMaterialByColor(Color8);
                break;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        switch (collision.gameObject.layer)
        {
            case (int)GTLayerMask.LAYER_BULLET:
                {
                    // One hit removes one from the count: a block showing 3 shows 2 after this
                    // hit.
                    currentNumber--;
                    SetNumber(currentNumber);

                    if (tweener != null)
                    {
                        // Any Move tween stops on the first hit and is not restarted.
                        tweener.Kill();
                        tweener = null;
                    }

                    // In these modes the block is nudged 0.8 units forward over 0.1 seconds. An
                    // unfinished earlier push is killed and its velocity cleared first, so rapid
                    // hits restart the push from the current position.
                    if (GTData.Mode == GameMode.Tank7 || GTData.Mode == GameMode.Ship3 || GTData.Mode == GameMode.Ship4)
                    {
                        if (pushTweener != null)
                        {
                            pushTweener.Kill();
                            pushTweener = null;

                            rb.velocity = Vector3.zero;
                            rb.angularVelocity = Vector3.zero;
                        }

                        // X is frozen as well, so the push moves the block only along Z.
                        this.rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionX;
                        pushTweener = rb.DOMove(transform.position + Vector3.forward * 0.8f, 0.1f).OnComplete(() => 
                        {
                            rb.velocity = Vector3.zero;
                            rb.angularVelocity = Vector3.zero;
                        });
                    }

                    if (GTData.Mode == GameMode.Tank8)
                    {
                        // The bullet's X relative to the block picks the response. More than 0.2
                        // to the right pushes forward-left with a spin of -7 rad/s about Y; more
                        // than 0.2 to the left mirrors that; within the band the push is straight
                        // forward.
                        if (collision.transform.position.x > this.transform.position.x + 0.2f)
                        {
                            this.rb.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX;
                            Vector3 targetToMove = Vector3.forward - Vector3.right * 0.5f;
                            // The force scales with mass, so every block gets the same
                            // acceleration. With mass 2 the vector (-0.5, 0, 1) becomes a force of
                            // (-100, 0, 200).
                            rb.AddForce(targetToMove * rb.mass * 100);
                            // A drag of 1 lets both the knockback and the spin die down on their
                            // own.
                            rb.drag = 1;
                            rb.angularDrag = 1;

                            rb.angularVelocity = new Vector3(0, -7, 0);
                        }
                        else if (collision.transform.position.x < this.transform.position.x - 0.2f)
                        {
                            this.rb.constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX;
                            Vector3 targetToMove = Vector3.forward + Vector3.right * 0.5f;
                            rb.AddForce(targetToMove * rb.mass * 100);
                            rb.drag = 1;
                            rb.angularDrag = 1;

                            rb.angularVelocity = new Vector3(0, 7, 0);
                        }
                        else
                        {
                            Vector3 targetToMove = Vector3.forward;
                            this.rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionX;
                            rb.AddForce(targetToMove * rb.mass * 100);
                            rb.angularDrag = 1;
                            rb.drag = 1;
                        }
                    }

                    TankBullet bullet = collision.gameObject.GetComponent<TankBullet>();
                    bullet.DestroySelf();

                    // Spawned only on the hit that brings the count to exactly zero. The block was
                    // already scheduled for destruction inside SetNumber.
                    if (currentNumber == 0)
                    {
                        var go = GTSingleton<GTResourceManager>.Instance.GetObject("Prefabs/Components/ExplosionBig");
                        go.transform.position = this.transform.position;
                        go.transform.rotation = Quaternion.identity;
                        var continuousExplosion = GTTools.GET<LevelNumberObstacleExplosion>(go);
                        // At this point the material still has the colour for count 1, because
                        // SetNumber leaves it unchanged at 0.
                        continuousExplosion.ApplyExplosion(meshRenderer.material);
                    }
                }
                break;
            case (int)GTLayerMask.LAYER_GROUND:
                {
                    // Touching the ground stops any running Move tween.
                    if (tweener != null)
                    {
                        tweener.Kill();
                    }
                }
                break;
        }
    }
}
