/*
 * Static damage target that belongs to a configurable fraction and ignores all damage it receives.
 * While enabled it registers itself in the shared destroyableObjects dictionary of
 * MainInGameLogic, keyed by its own GameObject. It removes that entry again on disable or destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


	public class DamageDoll : MonoBehaviour, I_ThisObjCanGetDamage
	{
		public Fraction fraction;

		public Fraction GetMyFraction ()
		{
			return fraction;
		}

		public void GetDamage (float _damage, GameObject Sender, bool isHeadshot = false, bool _isCrit = false)
		{
		}

		public Vector3 GetCenterOfMass ()
		{
			return Vector3.zero;
		}

		public Rigidbody GetActualRigidBody ()
		{
			return null;
		}

		public MonoBehaviour GetScript ()
		{
			return this;
		}

		public void OnEnable ()
		{
            StartCoroutine(ImOn());
		}

		public void OnDisable ()
		{
			ImOff ();
		}

		public void OnDestroy ()
		{
			ImOff ();
		}

		private IEnumerator ImOn()
		{
			// Waits frame by frame until MainInGameLogic exists, since OnEnable can run before it
			// is created.
			while (MainInGameLogic.GetInstance() == null)
			{
				yield return new WaitForEndOfFrame();
			}
			// The key check keeps a second enable from adding a duplicate key.
			if (!MainInGameLogic.GetInstance().mainvariables.destroyableObjects.ContainsKey(gameObject))
            {
                MainInGameLogic.GetInstance().mainvariables.destroyableObjects.Add(gameObject, this);
            }  
        }

		private void ImOff()
		{
			// Skipped when no MainInGameLogic instance is left to hold the entry.
			if (MainInGameLogic.GetInstance() != null)
            {
                Dictionary<GameObject , I_ThisObjCanGetDamage> dict = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
                if (dict.ContainsKey(gameObject))
                {
                    dict.Remove(gameObject);
                }
			}
		}

		public CharacterStates GetCurrentCharacterState ()
		{
			return CharacterStates.Active;
		}

		void Awake ()
		{
		}

		void Start ()
		{
		}

		void Update ()
		{
		}
	}
