/*
 * Controls the fairy in the flappy minigame as a Rigidbody2D. GameFlappyBird must call Init before
 * play, because trigger contacts are reported back to the master set there. Jump gives a fixed
 * upward push, and FixedUpdate tilts the body by vertical speed. OnTriggerEnter2D turns hearts and
 * walls into calls on the master, and a wall hit freezes the fairy and ignores all later contacts.
 */
using UnityEngine;

public class MiniGameFairy : Fairy
{
    private Rigidbody2D rgdBody;

    public ParticleSystem trailParticle;
    public SpriteRenderer body;

    private GameFlappyBird master;
    private bool isDie;

    private void Awake()
    {
        rgdBody = this.GetComponent<Rigidbody2D>();
    }

    public void Init(GameFlappyBird master_, int index)
    {
        bodyAnimator.Play("None");
        wingAnimator.speed = 2f;
        master = master_;
        fairyIndex = index;
        this.Refresh();
    }

    /// <summary>
    /// Gravity 0 also stops the trail, so the hovering fairy before the start shows no trail.
    /// </summary>
    public void SetGravity(float amount)
    {
        rgdBody.gravityScale = amount;

        if (amount == 0f)
        {
            this.trailParticle.Stop();
        }
        else
        {
            this.trailParticle.Play();
        }
    }

    public void Jump()
    {
        // Clearing the velocity first makes every tap give the same lift, whether the fairy was
        // rising or falling.
        rgdBody.velocity = Vector2.zero;
        rgdBody.AddForce(new Vector2(0f, 1000f));
        wingAnimator.Play("Idle", 0, 0f);
        // Resets the tilt to -10 degrees on each jump; FixedUpdate then adds tilt from there.
        this.transform.rotation = Quaternion.identity;
        this.transform.Rotate(0f, 0f, -10f);
    }

    private void FixedUpdate()
    {
        if (!this.isDie)
        {
            // Adds velocity.y × 0.1 degrees every physics step, so the tilt builds up; at a
            // vertical speed of -20 it turns 2 degrees clockwise per step.
            this.transform.Rotate(0, 0, rgdBody.velocity.y * 0.1f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (this.isDie)
        {
            return;
        }

        // Any collider the fairy touches must carry a HittableWithFairy component.
        HittableWithFairy hittable = collision.GetComponent<HittableWithFairy>();

        switch (hittable.GetHittableType())
        {
            case HittableType.Heart:
                this.master.OnGetHeart(this.transform.position);
                break;
            case HittableType.LastHeart:
                this.master.OnGetPrimeHeart();
                break;
            case HittableType.Wall:
                // A wall stops motion and gravity and marks the fairy dead, so FixedUpdate stops
                // rotating it and later triggers return early.
                rgdBody.velocity = Vector2.zero;
                rgdBody.gravityScale = 0f;
                this.trailParticle.Stop();
                this.transform.rotation = Quaternion.identity;
                this.bodyAnimator.Play("Die");
                this.isDie = true;
                this.master.OnDie();
                break;
        }

        // Runs for every type after the master is told, letting the hit object react, for example
        // a heart removing itself.
        hittable.OnHitWithFairy();
    }

    private void Refresh()
    {
        this.body.sprite = FairyManager.instance.fairySprite[fairyIndex];

        int hatIndex = PlayerData.Collection_GetEquip(fairyIndex, CostumeType.Hat);
        // No hat leaves the sprite empty, while a missing staff or wing falls back to the default
        // sprites.
        if (hatIndex == -1)
        {
            this.hat.sprite = null;
        }
        else
        {
            this.hat.sprite = FairyManager.instance.hats[hatIndex];
        }

        int staffIndex = PlayerData.Collection_GetEquip(fairyIndex, CostumeType.Staff);
        if (staffIndex == -1)
        {
            this.staff.sprite = FairyManager.instance.defaultStaff;
        }
        else
        {
            this.staff.sprite = FairyManager.instance.staffs[staffIndex];
        }

        int wingIndex = PlayerData.Collection_GetEquip(fairyIndex, CostumeType.Wing);
        if (wingIndex == -1)
        {
            this.wingL.sprite = FairyManager.instance.defaultWingL;
            this.wingR.sprite = FairyManager.instance.defaultWingR;
        }
        else
        {
            this.wingL.sprite = FairyManager.instance.wingsL[wingIndex];
            this.wingR.sprite = FairyManager.instance.wingsR[wingIndex];
        }
    }
}
