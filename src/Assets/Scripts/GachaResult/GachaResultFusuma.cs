/*
 * Drives one sliding door panel on the result screen, opened by horizontal drags. OnBeginDrag
 * records where the drag began and on which half of the screen. OnDrag adds each pointer movement
 * to a running total and slides the left and right halves apart by that total. Once the total
 * reaches Distance, OnDrag starts the next animation and locks further input. The door that
 * GachaResultScene flags with isEnd does not slide; any drag on it sets the End animator bool
 * instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

namespace GachaResult
{
    public class GachaResultFusuma : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler
    {
        [SerializeField]
        private Sprite[] FusumaLeftSprite;
        [SerializeField]
        private Sprite[] FusumaRightSprite;
        [SerializeField]
        private Sprite[] FusumaBaseSprite1;
        [SerializeField]
        private Image FusumaLeft;
        [SerializeField]
        private Image FusumaRight;
        [SerializeField]
        private Image Base;
        [SerializeField]
        private Animator currentAnimation;
        [SerializeField]
        private Animator nextAnimation;
        [SerializeField]
        private Animator circleAnimation;
        [SerializeField]
        private ParticleSystem liteParticle3;
        [SerializeField]
        private GameObject guideSign;
        [SerializeField]
        private GameObject guideSignFusuma;
        /// <summary>
        /// Zero-based sprite index; GachaResultScene passes the server's door value minus one.
        /// </summary>
        public int rarity { get; private set; }
        /// <summary>
        /// Set by GachaResultScene on the last door before SetRarity runs, because SetRarity reads
        /// it.
        /// </summary>
        public bool isEnd = false;
        private Vector3 startPoint;
        /// <summary>
        /// Total horizontal travel needed to open the door, in screen pixels as read from
        /// Input.mousePosition.
        /// </summary>
        private float Distance = 100.0f;
        /// <summary>
        /// True when the drag began on the right half of the screen; this decides which drag
        /// direction opens the door.
        /// </summary>
        public bool isRight = true;
        /// <summary>
        /// Running sum of pointer movement; OnBeginDrag does not reset it, so several short drags
        /// add up.
        /// </summary>
        private float totalDistanceX;
        /// <summary>
        /// Set once an open or end animation has started; after that OnDrag returns at once.
        /// </summary>
        private bool isAnimation = false;

        private Vector3 leftFusumaStartPoint;
        private Vector3 rightFusumaStartPoint;

        /// <summary>
        /// Stores the closed positions of the two halves; every drag offset is applied relative to
        /// these.
        /// </summary>
        void Start()
        {
            leftFusumaStartPoint = this.FusumaLeft.gameObject.transform.localPosition;
            rightFusumaStartPoint = this.FusumaRight.gameObject.transform.localPosition;
        }

        public void SetRarity(int rarity)
        {
            this.rarity = rarity;
            // Each sprite is assigned only when its array has that index, so a rarity past the end
            // of an array keeps the current sprite.
            if (FusumaLeftSprite.Length > rarity)
            {
                FusumaLeft.sprite = FusumaLeftSprite[rarity];
            }
            if (FusumaRightSprite.Length > rarity)
            {
                FusumaRight.sprite = FusumaRightSprite[rarity];
            }
            if (FusumaBaseSprite1.Length > rarity)
            {
                Base.sprite = FusumaBaseSprite1[rarity];
            }
            // The end door's Animator is set to keep updating even when it is not visible.
            if (isEnd == true)
            {
                currentAnimation.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            }
        }



        public void OnBeginDrag(PointerEventData eventData)
        {
            this.startPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            if (this.startPoint.x >= Screen.width / 2)
            {
                this.isRight = true;
            }
            else
            {
                this.isRight = false;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (this.isAnimation == true)
            {
                return;
            }
            // The end door never slides: its first drag event plays the sound, sets End and locks
            // input.
            if (isEnd == true)
            {
                util.MonoSingleton<AudioManager>.instance.PlaySE("se_0012");
                this.currentAnimation.SetBool("End", true);
                this.isAnimation = true;
                return;
            }
            Vector3 currentPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            float distanceX = currentPosition.x - this.startPoint.x;

            this.totalDistanceX += distanceX;
            // From the right half only rightward travel counts and leftward travel is clamped to
            // zero; from the left half it is the reverse. Both branches move the halves outward.
            // Example: a drag that starts at x 700 on a 1080-wide screen and moves to 760 gives a
            // total of 60, and each half shifts 60 outward.
            if (this.totalDistanceX >= 0)
            {
                if (isRight == false)
                {
                    this.totalDistanceX = 0;
                }
                this.FusumaLeft.gameObject.transform.localPosition = new Vector3(leftFusumaStartPoint.x - this.totalDistanceX, leftFusumaStartPoint.y, leftFusumaStartPoint.z);
                this.FusumaRight.gameObject.transform.localPosition = new Vector3(rightFusumaStartPoint.x + this.totalDistanceX, rightFusumaStartPoint.y, rightFusumaStartPoint.z);
            }
            else
            {
                if (isRight == true)
                {
                    this.totalDistanceX = 0;
                }
                this.FusumaLeft.gameObject.transform.localPosition = new Vector3(leftFusumaStartPoint.x + this.totalDistanceX, leftFusumaStartPoint.y, leftFusumaStartPoint.z);
                this.FusumaRight.gameObject.transform.localPosition = new Vector3(rightFusumaStartPoint.x - this.totalDistanceX, rightFusumaStartPoint.y, rightFusumaStartPoint.z);
            }
            this.startPoint = currentPosition;
            // Continuing the example, a further move to 810 brings the total to 110, which passes
            // 100 and opens the door; raycasts on the current animation's canvas group are turned
            // off so it stops taking pointer input.
            if (Math.Abs(this.totalDistanceX) >= this.Distance)
            {
                Debug.Log("ふすまOpen");
                util.MonoSingleton<AudioManager>.instance.PlaySE("se_0011");
                this.nextAnimation.SetBool("Start", true);
                this.currentAnimation.SetBool("Next", true);
                this.currentAnimation.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
                this.isAnimation = true;
                this.guideSign.SetActive(false);
                this.guideSignFusuma.SetActive(false);
            }
            // When the total is back at zero, the side is read again from the current point, so a
            // drag that crosses the middle can open the door in the other direction.
            if (this.totalDistanceX == 0.0f)
            {
                if (this.startPoint.x >= Screen.width / 2)
                {
                    this.isRight = true;
                }
                else
                {
                    this.isRight = false;
                }
            }
        }

        /// <summary>
        /// Deactivates the whole door object, which removes it from display and input.
        /// </summary>
        public void AnimationEnd()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Turns on the particle object and the circle animation object for the next stage.
        /// </summary>
        public void PlayParticle()
        {
            this.liteParticle3.gameObject.SetActive(true);
            this.circleAnimation.gameObject.SetActive(true);
        }

        public void OnPointerClick(PointerEventData eventData)
        {

        }
    }

}
