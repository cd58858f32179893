/*
 * Switches the character between four shooter weapons by means of coroutines. Each coroutine hides
 * all four weapons, sets the animator's equip parameters and gives the chosen weapon to the
 * shooter manager, then shows it after the equip animation. The button handlers skip the switch
 * when that weapon is already the right weapon, and they close the inventory through the game
 * controller. Access to the RPG depends on PlayerPrefs keys; when none grants it, the buy panel
 * opens. Update polls an ad key and the game controller's RPG timer, and switches back to the
 * rifle once the timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponInventory : MonoBehaviour {

    /// <summary>
    /// All four must be assigned, because every equip coroutine deactivates all of them before
    /// switching.
    /// </summary>
    public vShooterWeapon HandGun, Rifle, Shotgun, RPG;
    public vShooterManager ShooterManager;
    private Animator anim;
    GameController gameController;

    public enum PickGun
    {
        none,
        HandGun,
        Rifle,
        ShotGun
    }

    /// <summary>
    /// With none, no weapon is equipped at start, and the RPG cannot be chosen here.
    /// </summary>
    public PickGun PickGunFromStart;

    void Start () {
        
       anim = gameObject.GetComponent<Animator>();
       gameController = FindObjectOfType<GameController>();

        if (PickGunFromStart == PickGun.HandGun)
        {
            StartCoroutine(EquipHandGun());
        }
        else if(PickGunFromStart == PickGun.Rifle)
        {
            StartCoroutine(EquipRifle());
        }
        else if (PickGunFromStart == PickGun.ShotGun)
        {
            StartCoroutine(EquipShotGun());
        }
	}

    public void Update()
    {
        // RPGEquipButton runs while RpgAd is still 1, so it takes the ad branch. The key is
        // cleared only afterwards; clearing it first would open the buy panel unless the RPG was
        // bought or its timer is on.
        if(PlayerPrefs.GetInt("RpgAd") == 1)
        {
            RPGEquipButton();
            PlayerPrefs.SetInt("RpgAd", 0);
        }
        
        // Setting RpgTimeOver makes this branch run once per timer expiry. Clearing RpgOnTillTimer
        // ends timed RPG access in RPGEquipButton.
        if(gameController.RpgTimer <= 0 && !gameController.RpgTimeOver)
        {
            RifleEquipButton();
            PlayerPrefs.SetInt("RpgOnTillTimer", 0);
            gameController.RpgTimerText.gameObject.SetActive(false);
            gameController.RpgTimeOver = true;
        }
    }

    public void HandGunEquipButton()
    {
        // The coroutine sets rWeapon at once, so pressing the same button again during the equip
        // delay does nothing.
        if (ShooterManager.rWeapon != HandGun)
        {
            StartCoroutine(EquipHandGun());  
        }

        gameController.InventoryClose();
    }

    public void RifleEquipButton()
    {
        if(ShooterManager.rWeapon != Rifle)
        {
            StartCoroutine(EquipRifle());
        }

        gameController.InventoryClose();
    }

    public void ShotGunEquipButton()
    {
        if (ShooterManager.rWeapon != Shotgun)
        {
            StartCoroutine(EquipShotGun());
        }

        gameController.InventoryClose();
    }

    /// <summary>
    /// RPG access is granted by ownership first, then by the ad or timer keys. Otherwise the
    /// inventory stays open and the buy panel is shown.
    /// </summary>
    public void RPGEquipButton()
    {
        if(PlayerPrefs.GetInt("RpgBought") == 1)
        {
            if (ShooterManager.rWeapon != RPG)
            {
                StartCoroutine(EquipRPG());
            }

            gameController.InventoryClose();
        }
        else if(PlayerPrefs.GetInt("RpgAd") == 1 || PlayerPrefs.GetInt("RpgOnTillTimer") == 1)
        {
            if (ShooterManager.rWeapon != RPG)
            {
                StartCoroutine(EquipRPG());
            }

            gameController.InventoryClose();
        }
        else
        {
            gameController.RpgBuyPanel();
        }
    }

    IEnumerator EquipHandGun()
    {
        // Everything stays hidden until the delayed activation below, so at most one weapon ends
        // up visible.
        HandGun.gameObject.SetActive(false);
        Rifle.gameObject.SetActive(false);
        Shotgun.gameObject.SetActive(false);
        RPG.gameObject.SetActive(false);
        ShooterManager.rWeapon = null;
        // The handgun uses equip ID 2, while the rifle, shotgun and RPG all use 3.
        anim.SetInteger("EquipItemID", 2);
        anim.SetTrigger("EquipItem");
        ShooterManager.SetRightWeapon(HandGun.transform.gameObject);
        ShooterManager.rWeapon = HandGun;
        // The weapon stays hidden for 0.5 s while the equip animation plays, then is shown, unless
        // another weapon was chosen meanwhile, and its ammo total refreshed.
        yield return new WaitForSeconds(0.5f);
        // If another equip started during the wait, rWeapon has changed and this weapon stays
        // hidden.
        if (ShooterManager.rWeapon == HandGun)
            HandGun.gameObject.SetActive(true);
        // The ammo total is refreshed even when a later equip has replaced this weapon.
        ShooterManager.UpdateTotalAmmo();
    }

    IEnumerator EquipRifle()
    {
        HandGun.gameObject.SetActive(false);
        Rifle.gameObject.SetActive(false);
        Shotgun.gameObject.SetActive(false);
        RPG.gameObject.SetActive(false);
        ShooterManager.rWeapon = null;
        anim.SetInteger("EquipItemID", 3);
        anim.SetTrigger("EquipItem");
        ShooterManager.SetRightWeapon(Rifle.transform.gameObject);
        ShooterManager.rWeapon = Rifle;
        yield return new WaitForSeconds(0.5f);
        if (ShooterManager.rWeapon == Rifle)
            Rifle.gameObject.SetActive(true);
        ShooterManager.UpdateTotalAmmo();
    }

    IEnumerator EquipShotGun()
    {
        HandGun.gameObject.SetActive(false);
        Rifle.gameObject.SetActive(false);
        Shotgun.gameObject.SetActive(false);
        RPG.gameObject.SetActive(false);
        ShooterManager.rWeapon = null;
        anim.SetInteger("EquipItemID", 3);
        anim.SetTrigger("EquipItem");
        ShooterManager.SetRightWeapon(Shotgun.transform.gameObject);
        ShooterManager.rWeapon = Shotgun;
        yield return new WaitForSeconds(0.5f);
        if (ShooterManager.rWeapon == Shotgun)
            Shotgun.gameObject.SetActive(true);
        ShooterManager.UpdateTotalAmmo();
    }

    IEnumerator EquipRPG()
    {
        HandGun.gameObject.SetActive(false);
        Rifle.gameObject.SetActive(false);
        Shotgun.gameObject.SetActive(false);
        RPG.gameObject.SetActive(false);
        ShooterManager.rWeapon = null;
        anim.SetInteger("EquipItemID", 3);
        anim.SetTrigger("EquipItem");
        ShooterManager.SetRightWeapon(RPG.transform.gameObject);
        ShooterManager.rWeapon = RPG;
        yield return new WaitForSeconds(0.5f);
        if (ShooterManager.rWeapon == RPG)
            RPG.gameObject.SetActive(true);
        ShooterManager.UpdateTotalAmmo();
    }
}
