// Stand-in for the Invector third-person shooter package: only the members src/ uses. WeaponInventory
// has no using for it, so vShooterManager and vShooterWeapon stand in the global namespace.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class vShooterWeapon : MonoBehaviour { }

public class vShooterManager : MonoBehaviour
{
    public vShooterWeapon rWeapon;

    public void SetRightWeapon(GameObject weapon) => rWeapon = weapon.GetComponent<vShooterWeapon>();

    public void UpdateTotalAmmo() => GetComponent<Invector.vAmmoManager>()?.UpdateTotalAmmo();
}

namespace Invector
{
    public class vAmmo
    {
        public string weaponName;
        public int count;
    }

    public class vAmmoManager : MonoBehaviour
    {
        public List<vAmmo> ammos = new List<vAmmo>();
        public int totalAmmo;

        public void UpdateTotalAmmo() => totalAmmo = ammos.Sum(a => a.count);
    }

    public class v_AIController : MonoBehaviour
    {
        public float maxDetectDistance = 10, minDetectDistance = 4;
    }
}

namespace Invector.CharacterController
{
    public class vThirdPersonController : MonoBehaviour
    {
        public float currentHealth = 100, maxHealth = 100;
    }

    public class vShooterMeleeInput : MonoBehaviour
    {
        public bool isAiming;
    }

    public class vSimpleDoor : MonoBehaviour
    {
        public bool isOpen;

        public void OpenOnButton() => isOpen = true;
    }
}
