/*
 * Adds ammoAmount rounds to the player's ammo entry whose weapon name matches weaponName when
 * AmmoPickButton is called. The player is looked up by tag one second after Start, so the pickup
 * can only be used after that delay.
 */
using System;
using Invector;
using UnityEngine;

public class AmmoCollect : MonoBehaviour
{
    public GameObject Player;

    private vAmmoManager ammoManager;
    public string weaponName;
    public int ammoAmount;


    void Start()
    {
        Invoke("PlayerSearchDelay", 1f);
    }

    void PlayerSearchDelay()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AmmoPickButton()
    {
        ammoManager = Player.gameObject.GetComponent<vAmmoManager>();

        // Uses an exact, case-sensitive name match, and only the first matching entry gets the
        // rounds.
        vAmmo weaponAmmo = ammoManager.ammos.Find(_ammo => _ammo.weaponName.Equals(weaponName));
        weaponAmmo.count += ammoAmount;
        ammoManager.UpdateTotalAmmo();
    }
}
