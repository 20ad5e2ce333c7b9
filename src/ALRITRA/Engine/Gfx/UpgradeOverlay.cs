/*
 * Shows four stat levels (attack, double jump, jump height, power), each as up to three pip
 * objects. Levels come from the temporary boosted stats or from the selected character's stats.
 * OnEnable picks the source from TempStatBooster, resets the pip textures only when no boost is
 * running, and then sets the pips for all four stats. SetBoostedIcon swaps one stat's pips to the
 * boosted texture and reruns the same refresh, which keeps that texture only while a boost is
 * active; otherwise the refresh restores the normal textures.
 */
using UnityEngine;

namespace ALRITRA.Engine.Gfx
{
    public class UpgradeOverlay : MonoBehaviour
    {
        /// <summary>
        /// Path relative to a Resources folder; file names are appended without an extension, as
        /// Resources.Load expects.
        /// </summary>
        private string pathToImages = "Textures/UI/UpgradeScreen/";
        public Player.Stats.StatIDs thisUpgradeType;
        public GameObject AttackParent;
        public GameObject DJumpParent;
        public GameObject JumpHParent;
        public GameObject PowerParent;
        public GameObject TextRendererParent;
        private bool isStatBoosting;

        void OnEnable()
        {
            // Read once per refresh and used by all four stat setters, so a boost that starts or
            // ends later shows only after RenewStats or re-enabling.
            isStatBoosting = TempStatBooster.Instance.IsBoosting ? true : false;
            if (!isStatBoosting)
            {
                SetTexturesOnChildren();
            }
            // Each parent needs at least three children, named "1", "2" and "3" in that order, for
            // the level loops to change them.
            SetAttackStats();
            SetDoubleJumpStats();
            SetJumpHeightStats();
            SetPowerStats();
        }

        private void SetAttackStats()
        {
            // Attack pips read the Dash stat ID.
            byte attackLevel = 0;
            if (isStatBoosting)
            {
                attackLevel = PlayerActions.Instance.tempStats.GetStatLevel(Player.Stats.StatIDs.Dash);
            }
            else
            {
                attackLevel = Player.PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(Player.Stats.StatIDs.Dash);
            }
            // Level 0 hides all three pips directly, without the name check used below.
            if (attackLevel == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    AttackParent.transform.GetChild(i).gameObject.SetActive(false);
                }
                return;
            }
            // Pip i is child i-1 and shows when level >= i; e.g. level 2 shows children 0 and 1
            // and hides child 2. Levels above 3 show all three, and a child not named i is left as
            // it was.
            for (int i = 1; i < 4; i++)
            {
                // Adding string.Empty turns the loop index into its digit string for comparison
                // with the child's name.
                if (AttackParent.transform.GetChild(i - 1).name.Equals(i + string.Empty))
                {
                    if (attackLevel >= i)
                    {
                        AttackParent.transform.GetChild(i - 1).gameObject.SetActive(true);
                    }
                    else
                    {
                        AttackParent.transform.GetChild(i - 1).gameObject.SetActive(false);
                    }
                }
            }
        }

        private void SetDoubleJumpStats()
        {
            byte djLevel = 0;
            if (isStatBoosting)
            {
                // Double-jump pips read the Jump stat ID.
                djLevel = PlayerActions.Instance.tempStats.GetStatLevel(Player.Stats.StatIDs.Jump);
            }
            else
            {
                djLevel = Player.PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(Player.Stats.StatIDs.Jump);
            }
            if (djLevel == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    DJumpParent.transform.GetChild(i).gameObject.SetActive(false);
                }
                return;
            }

            // Same rule as attack: child i-1 shows when the level is at least i.
            for (int i = 1; i < 4; i++)
            {
                if (DJumpParent.transform.GetChild(i - 1).name.Equals(i + string.Empty))
                {
                    if (djLevel >= i)
                    {
                        DJumpParent.transform.GetChild(i - 1).gameObject.SetActive(true);
                    }
                    else
                    {
                        DJumpParent.transform.GetChild(i - 1).gameObject.SetActive(false);
                    }
                }
            }
        }

        private void SetJumpHeightStats()
        {
            byte jumpHeightLevel = 0;
            if (isStatBoosting)
            {
                jumpHeightLevel = PlayerActions.Instance.tempStats.GetStatLevel(Player.Stats.StatIDs.JumpHeight);
            }
            else
            {
                jumpHeightLevel = Player.PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(Player.Stats.StatIDs.JumpHeight);
            }

            if (jumpHeightLevel == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    JumpHParent.transform.GetChild(i).gameObject.SetActive(false);
                }
                return;
            }
            // Same level-to-pip rule, applied to JumpHeight.
            for (int i = 1; i < 4; i++)
            {
                if (JumpHParent.transform.GetChild(i - 1).name.Equals(i + string.Empty))
                {
                    if (jumpHeightLevel >= i)
                    {
                        JumpHParent.transform.GetChild(i - 1).gameObject.SetActive(true);
                    }
                    else
                    {
                        JumpHParent.transform.GetChild(i - 1).gameObject.SetActive(false);
                    }
                }
            }
        }

        private void SetPowerStats()
        {
            byte powerLevel = 0;
            if (isStatBoosting)
            {
                powerLevel = PlayerActions.Instance.tempStats.GetStatLevel(Player.Stats.StatIDs.Power);
            }
            else
            {
                powerLevel = Player.PlayerManager.Instance.SelectedCharacterStats.GetStatLevel(Player.Stats.StatIDs.Power);
            }

            if (powerLevel == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    PowerParent.transform.GetChild(i).gameObject.SetActive(false);
                }
                return;
            }
            // Same level-to-pip rule, applied to Power.
            for (int i = 1; i < 4; i++)
            {
                if (PowerParent.transform.GetChild(i - 1).name.Equals(i + string.Empty))
                {
                    if (powerLevel >= i)
                    {
                        PowerParent.transform.GetChild(i - 1).gameObject.SetActive(true);
                    }
                    else
                    {
                        PowerParent.transform.GetChild(i - 1).gameObject.SetActive(false);
                    }
                }
            }
        }

        private void SetTexturesOnChildren()
        {
            // Each texture is loaded once and shared by the three pips of its stat; only the first
            // three children of each parent are textured.
            Texture2D attack = (Texture2D)Resources.Load(pathToImages + "Attack_Point");
            Texture2D dJump = (Texture2D)Resources.Load(pathToImages + "Double_Jump_Point");
            Texture2D jHeight = (Texture2D)Resources.Load(pathToImages + "Jump_Point");
            Texture2D power = (Texture2D)Resources.Load(pathToImages + "Power_Point");
            for (int i = 0; i < 3; i++)
            {
                AttackParent.transform.GetChild(i).renderer.material.SetTexture("_MainTex", attack);
                DJumpParent.transform.GetChild(i).renderer.material.SetTexture("_MainTex", dJump);
                JumpHParent.transform.GetChild(i).renderer.material.SetTexture("_MainTex", jHeight);
                PowerParent.transform.GetChild(i).renderer.material.SetTexture("_MainTex", power);
            }
            power = null;
            jHeight = null;
            dJump = null;
            attack = null;
        }

        private void RedisplayPrices()
        {
            for (int i = 0; i < TextRendererParent.transform.childCount; i++)
            {
                DisplayStatPrice price = TextRendererParent.transform.GetChild(i).GetComponent<DisplayStatPrice>();
                if (price != null)
                {
                }
            }
        }

        /// <summary>
        /// Public way to rerun the OnEnable refresh without disabling and re-enabling the object.
        /// </summary>
        public void RenewStats()
        {
            OnEnable();
        }

        public void SetBoostedIcon(Player.Stats.StatIDs id)
        {
            GameObject go = AttackParent;
            Texture2D boosted = (Texture2D)Resources.Load(pathToImages + "Temp_Stat");
            // Any ID other than Dash, Jump or JumpHeight falls to the default and changes the
            // power pips.
            switch (id)
            {
                case Player.Stats.StatIDs.Dash:
                    go = AttackParent;
                    break;
                case Player.Stats.StatIDs.Jump:
                    go = DJumpParent;
                    break;
                case Player.Stats.StatIDs.JumpHeight:
                    go = JumpHParent;
                    break;
                default:
                    go = PowerParent;
                    break;
            }
            for (int i = 0; i < 3; i++)
            {
                go.transform.GetChild(i).renderer.material.SetTexture("_MainTex", boosted);
            }
            go = null;
            boosted = null;
            // The refresh reads the levels again; when no boost is active it also resets textures,
            // which undoes the boosted icon just set.
            RenewStats();
            RedisplayPrices();
        }
    }
}
