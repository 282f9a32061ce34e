/*
 * Reveals the drawn character's cut-in effects. AnimationEnd reads the rarity that GameManager
 * stored from the summon response. It switches on a stack of particle objects that grows with
 * rarity and plays a matching sound, then always shows the Character and Status objects.
 */
using UnityEngine;

namespace GachaResult
{
    public class GachaResultCutIn : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem R1Particle;
        [SerializeField]
        private ParticleSystem R2Particle;
        [SerializeField]
        private ParticleSystem SRParticle;
        [SerializeField]
        private ParticleSystem LParticle;
        [SerializeField]
        private ParticleSystem GLParticle;
        [SerializeField]
        private GameObject Character;
        [SerializeField]
        private GameObject Status;
        void Start()
        {
        }

        public void AnimationEnd()
        {
            switch (util.MonoSingleton<GameManager>.instance.gachaRarity)
            {
                // Each higher rarity turns on every lower tier's particles plus its own: UC shows
                // only R1 and plays no sound, SR shows R1, R2 and SR, and GL shows all five.
                case def.Rarity.UC:
                    R1Particle.gameObject.SetActive(true);
                    break;
                case def.Rarity.R:
                    util.MonoSingleton<AudioManager>.instance.PlaySE("gacha1");
                    R1Particle.gameObject.SetActive(true);
                    R2Particle.gameObject.SetActive(true);
                    break;
                case def.Rarity.SR:
                    util.MonoSingleton<AudioManager>.instance.PlaySE("gacha2");
                    R1Particle.gameObject.SetActive(true);
                    R2Particle.gameObject.SetActive(true);
                    SRParticle.gameObject.SetActive(true);
                    break;
                // L and GL share the gacha3 sound and differ only by the extra GL particle.
                case def.Rarity.L:
                    util.MonoSingleton<AudioManager>.instance.PlaySE("gacha3");
                    R1Particle.gameObject.SetActive(true);
                    R2Particle.gameObject.SetActive(true);
                    SRParticle.gameObject.SetActive(true);
                    LParticle.gameObject.SetActive(true);
                    break;
                case def.Rarity.GL:
                    util.MonoSingleton<AudioManager>.instance.PlaySE("gacha3");
                    R1Particle.gameObject.SetActive(true);
                    R2Particle.gameObject.SetActive(true);
                    SRParticle.gameObject.SetActive(true);
                    LParticle.gameObject.SetActive(true);
                    GLParticle.gameObject.SetActive(true);
                    break;
            }
            // A rarity outside these five cases still reaches this line, so the character and
            // status appear with no particles or sound.
            this.Character.SetActive(true);
            this.Status.SetActive(true);
        }
    }
}
