using UnityEngine;
using System;
using UnityEngine.Advertisements;

namespace Survival
{
    // Класс Оружия
    [Serializable]
    public class Weapon
    {
        // Активно ли оружие
        public bool isEnabled;
        // Модель
        public GameObject model;
        // Наносимый урон
        public float damage;
        // Дистанция атаки
        public float distance;
        // Задержка между атаками
        public float delay;
        // Скорость воспроизведения атаки
        public float animationSpeed;
        // Иконка
        public Sprite sprite;
    }

    /// <summary>
    /// Player character: health, hunger, weapon choice and melee hits. Other classes reach it
    /// through the static Instance set in Awake.
    /// </summary>
    public class PlayerController : MonoBehaviour, HitableObject
    {
        // Экземпляр класса
        public static PlayerController Instance;

        public Animator anim;

        // Максимальное значение здоровья
        [SerializeField]
        public float maxHealth;

        // Приватная переменная, где будет храниться значение текущего здоровья.
        // При изменении этого значения будет обновляться значение полоски здоровья в интерфейсе
        private float _health;

        private float redRectAlpha;

        private float relativeHeath;

        /// Значения голода
        public float _satiety;

        /// Объект для атаки
        // Сфера рейкаста
        public SphereCollider sphereForCast;
        public Weapon dagger;
        public Weapon hammer;
        public Weapon axe;
        public Weapon spear;
        // Текущее оружие
        private Weapon currentWeapon;

        public int zombieLayer;
        private int enemiesLayerMask;

        /// <summary>
        /// startDelay is the seconds of play before the dagger is equipped by default. endDelay is
        /// the wait between death and Lose.
        /// </summary>
        private float startDelay = 2;
        private float endDelay = 3;

        // Инициализация начально
        private bool started;

        // Таймер задержки атаки
        private float attackTimer = -1;

        // Таймер полоски состояния
        private float statsIncTimer;

        // Свойства, используемые для того чтобы устанавливать или получать значения
        public float Health
        {
            get { return _health; } // геттер
            set // сеттер
            {
                // получаем количество входящего урона
                float damage = value - _health;
                // если урон больше или равен текущему уровню здоровья
                if (value <= 0) Death();
                // делаем в пределах возможного
                _health = Mathf.Clamp(value, 0, maxHealth);
                // maxHealth must be above zero, or this ratio becomes infinite or NaN.
                relativeHeath = _health / maxHealth;
                // обновляем интерфейс
                Game.Instance.healthBar.fillAmount = relativeHeath;
                // включаем или выключаем подсветку индикатора если нужно
                Game.Instance.healthBarHighlight.SetActive(relativeHeath < 0.3f);
                // Below 30% health, the bar highlight and its tween switch on.
                Game.Instance.healthBarTweener.Enabled = relativeHeath < 0.3f;
                // damage is new minus old, so it is negative for losses and the red flash reacts
                // only to those.
                if (damage < 0)
                {
                    // The flash grows by five times the lost fraction and never drops below 0.5
                    // minus relative health. With max 100, a 10-point hit from 50 adds 0.5 alpha,
                    // and the floor becomes 0.1.
                    redRectAlpha = Mathf.Clamp(redRectAlpha - damage / maxHealth * 5, Mathf.Max(0, 0.5f - relativeHeath), 1);
                    Game.Instance.redRect.color = new Color(1, 1, 1, redRectAlpha);
                }
            }
        }

        public float Satiety
        {
            get { return _satiety; } // геттер
            set // сеттер
            {
                // делаем в пределах возможного
                _satiety = Mathf.Clamp01(value);
                // обновляем интерфейс
                Game.Instance.satietyBar.fillAmount = _satiety;
                // включаем или выключаем подсветку индикатора если нужно
                Game.Instance.satietyBarHighlight.SetActive(_satiety < 0.35f);
                // Below 35% satiety, the hunger highlight and tween switch on.
                Game.Instance.satietyBarTweener.Enabled = _satiety < 0.35f;
            }
        }

        private void Awake()
        {
            // Сохраняем ссылку на класс в переменной
            Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            // Задаем стартовое значение переменной через окно Инспектора
            Health = maxHealth;
            // Satiety is a 0..1 fraction, while Health runs up to maxHealth.
            Satiety = 1;

            // Задаем методы, которые будут срабатывать по клику в соответствующихз элементах интерфейса
            Game.Instance.attackButton.onClick.AddListener(Attack);
            Game.Instance.healthButton.onClick.AddListener(OnHealthButton);
            Game.Instance.satietyButton.onClick.AddListener(OnSatietyButton);

            Game.Instance.daggerButton.onClick.AddListener(OnDaggerButton);
            Game.Instance.hammerButton.onClick.AddListener(OnHammerButton);
            Game.Instance.axeButton.onClick.AddListener(OnAxeButton);
            Game.Instance.spearButton.onClick.AddListener(OnSpearButton);
            Game.Instance.daggerButton.gameObject.SetActive(dagger.isEnabled);
            Game.Instance.hammerButton.gameObject.SetActive(hammer.isEnabled);
            Game.Instance.axeButton.gameObject.SetActive(axe.isEnabled);
            Game.Instance.spearButton.gameObject.SetActive(spear.isEnabled);
            // zombieLayer is a layer index, and the mask selects only that layer: layer 8 gives
            // 256.
            enemiesLayerMask = 1 << zombieLayer;
        }

        // Update is called once per frame
        void Update()
        {
            if (Game.Instance.state == Game.GameState.Game)
            {
                // Если таймер атаки больше или равен нулю, то уменьшаем его
                if (attackTimer >= 0) attackTimer -= Time.deltaTime;

                // при первом обновление инициализируем игровые значения
                if (!started)
                {
                    // ждем начальную задержку
                    if (startDelay < 0)
                    {
                        // устанавливаем кинжал, как оружие по умолчанию
                        if (currentWeapon == null) SelectWeapon(dagger);

                        started = true;
                    }
                    else
                    {
                        // уменьшаем задержку, если она не прошла
                        startDelay -= Time.deltaTime;
                    }
                }

                // обновляем состояние здоровья и сытости за некоторое время
                if (statsIncTimer > 1 && !isDead)
                {
                    // Each tick heals 0.444% of max health and removes 0.333% satiety. Full
                    // satiety empties in about 300 ticks, and health refills from zero in about
                    // 225.
                    Health += 0.00444444f * maxHealth;
                    Satiety -= 0.003333333f;
                    // Reset to zero with no carry-over, so ticks land a little over one second
                    // apart.
                    statsIncTimer = 0;
                }
                else
                {
                    statsIncTimer += Time.deltaTime;
                }

                // плавно убираем красный фон,если он есть
                UpdateRedRect(Time.deltaTime);
            }

            // Если игра в статусе Действие и здоровье опустилось до нуля
            if (Game.Instance.state == Game.GameState.Action && isDead)
            {
                // если задержка пройдена
                if (endDelay < 0)
                {
                    // Вызываем метод окончания уровня в классе Game
                    Game.Instance.Lose();
                    // Removes only this component, not the player object, so Lose is called once.
                    Destroy(this);
                }
                else
                {
                    // уменьшаем задержку
                    endDelay -= Time.deltaTime;
                }
            }
        }

        void UpdateRedRect(float deltaTime)
        {
            // Fades the flash by 0.5 alpha per second down to a floor that rises as health falls.
            // At 20% health, alpha stays at 0.3.
            if (redRectAlpha > Mathf.Max(0, 0.5f - relativeHeath))
            {
                redRectAlpha = Mathf.Clamp(redRectAlpha - deltaTime * 0.5f, Mathf.Max(0, 0.5f - relativeHeath), 1);
                Game.Instance.redRect.color = new Color(1, 1, 1, redRectAlpha);
            }
        }

        // Метод выбора оружия
        void SelectWeapon(Weapon selectedWeapon)
        {
            // Weapons not yet picked up are ignored. Choosing the current weapon returns before
            // the pick animation restarts.
            if (selectedWeapon.isEnabled)
            {
                // если текущее оружие есть, то выключаем его
                if (currentWeapon != null)
                {
                    // если пытаемся выбрать текущее оружие вновь, то выходим из метода
                    if (currentWeapon == selectedWeapon) return;

                    // выключаем текущую модель
                    currentWeapon.model.SetActive(false);
                }
                // устанавливаем новое оружие как текущее
                currentWeapon = selectedWeapon;
                // включаем текущую модель
                currentWeapon.model.SetActive(true);

                // включаем иконку оружия и задаем новую
                Game.Instance.attackButtonSprite.gameObject.SetActive(true);
                Game.Instance.attackButtonSprite.sprite = currentWeapon.sprite;

                // устанавливаем анимацию выбора оружия
                anim.speed = currentWeapon.animationSpeed;
                // Every weapon uses the same pick clip, played at that weapon's animationSpeed.
                anim.Play("ShovelPick", -1, 0);
            }
        }

        // Метод запуска атаки игрока
        public void Attack()
        {
            // если таймер меньше 0 и текущее оружие есть
            if (attackTimer < 0 && currentWeapon != null)
            {
                // задаем таймер задержки
                attackTimer = currentWeapon.delay;
                // устанавливаем анимацию атаки
                anim.speed = currentWeapon.animationSpeed;
                // Restarts the attack clip from frame zero. The cooldown is the weapon's delay,
                // independent of clip length, and damage lands only when HitTarget is called.
                anim.Play("ShovelAttack", -1, 0);
            }
        }

        // Метод нанесения урона по цели
        public void HitTarget()
        {
            if (currentWeapon != null)
            {
                // Casts a sphere of the collider's radius forward, up to the weapon's distance, on
                // the enemy layer only. Only the first collider hit takes damage.
                Ray ray = new Ray(sphereForCast.transform.position, sphereForCast.transform.forward);
                RaycastHit hit = new RaycastHit();
                // Если луч рейкаста попадает на обьект, который находится в слое enemiesLayer
                if (Physics.SphereCast(ray, sphereForCast.radius, out hit, currentWeapon.distance, enemiesLayerMask))
                {
                    // Получаем класс NPC, на которого направлен рейкаст
                    HitableObject hitableObject = hit.collider.gameObject.GetComponent<HitableObject>();
                    if (hitableObject != null)
                    {
                        // Damage varies by ±20%: a weapon damage of 10 deals 8 to 12.
                        hitableObject.GetHit(currentWeapon.damage * UnityEngine.Random.Range(0.8f, 1.2f));
                        UISounds.PlaySoundWithAudioSource("bag");
                    }
                }
                else
                {
                    // A miss plays the swing sound. A hit on something without HitableObject plays
                    // nothing.
                    UISounds.PlaySound("attack");
                }
            }
        }

        // Метод получения повреждений
        public void GetHit(float _damage)
        {
            // Damage after death is ignored.
            if (!isDead)
            {
                // вызываем сеттер свойства Health со значением наносимого урона
                Health -= _damage;
                UISounds.PlaySoundWithAudioSource("bag");
            }
        }

        bool isDead;

        // вызывается при обнулении здоровья игрока
        void Death()
        {
            // The Action state stops Game-state updates for creatures and the player, and starts
            // the endDelay countdown to Lose.
            Game.Instance.state = Game.GameState.Action;
            isDead = true;
            UISounds.PlaySound("death");
        }

        // выбор оружия
        public void OnDaggerButton()
        {
            SelectWeapon(dagger);
        }

        public void OnHammerButton()
        {
            SelectWeapon(hammer);
        }

        public void OnAxeButton()
        {
            SelectWeapon(axe);
        }

        public void OnSpearButton()
        {
            SelectWeapon(spear);
        }

        // нажатие на кнопку здоровья
        public void OnHealthButton()
        {
            Game.Instance.ShowAd(HealthCallbackhanler);
        }

        public void OnSatietyButton()
        {
            Game.Instance.ShowAd(SatietyCallbackhanler);
        }

        // ответ рекламы на нажатие кнопки здоровья
        private void HealthCallbackhanler(ShowResult result)
        {
            // Only a finished ad restores full health. Skipped and failed ads change nothing.
            switch (result)
            {
                case ShowResult.Finished:
                    // устанавливаем состояние на паузу
                    Game.Instance.state = Game.GameState.None;
                    MusicPlayer.Instance.Pause();
                    Health = maxHealth;
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    break;
            }

            // состояние обратно на игру
            Game.Instance.state = Game.GameState.Game;
            // Every result, including skipped and failed, ends with the game state set to Game and
            // the music playing.
            MusicPlayer.Instance.Play();
        }

        // ответ рекламы на нажатие кнопки сытости
        private void SatietyCallbackhanler(ShowResult result)
        {
            // Only a finished ad refills satiety to full.
            switch (result)
            {
                case ShowResult.Finished:
                    // устанавливаем состояние на паузу
                    Game.Instance.state = Game.GameState.None;
                    Satiety = 1;
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    break;
            }

            // состояние обратно на игру
            Game.Instance.state = Game.GameState.Game;
            MusicPlayer.Instance.Play();
        }

        // Вход в триггер
        private void OnTriggerEnter(Collider other)
        {
            // если триггер с едой
            if (other.tag == "Food")
            {
                Food food = other.gameObject.GetComponent<Food>();
                if (food != null)
                {
                    // Food.Eat decides whether the item counts. Only then does satiety rise by 0.6
                    // and health by 10% of max, both clamped.
                    if (food.Eat())
                    {
                        Satiety += 0.6f;
                        Health += maxHealth * 0.1f;
                        UISounds.PlaySound("food");
                    }
                }
            }
            else if (other.tag == "Hammer")
            {
                // A new weapon is unlocked, shown on its button and equipped at once. An owned one
                // only has its pickup removed.
                if (!hammer.isEnabled)
                {
                    hammer.isEnabled = true;
                    Game.Instance.hammerButton.gameObject.SetActive(true);
                    SelectWeapon(hammer);
                }
                Destroy(other.gameObject);
                UISounds.PlaySound("food");
            }
            else if (other.tag == "Axe")
            {
                if (!axe.isEnabled)
                {
                    axe.isEnabled = true;
                    Game.Instance.axeButton.gameObject.SetActive(true);
                    SelectWeapon(axe);
                }
                Destroy(other.gameObject);
                UISounds.PlaySound("food");
            }
            else if (other.tag == "Spear")
            {
                if (!spear.isEnabled)
                {
                    spear.isEnabled = true;
                    Game.Instance.spearButton.gameObject.SetActive(true);
                    SelectWeapon(spear);
                }
                Destroy(other.gameObject);
                UISounds.PlaySound("food");
            }

        }
    }
}
