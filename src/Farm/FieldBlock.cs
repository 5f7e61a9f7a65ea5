/*
 * Holds a row of Field views and the seed-picking panel for that block. InitMe stores the
 * FarmManager, creates the fields list and passes the manager on to the picker. AddField
 * instantiates a field from a prefab shared through the static FarmManager.prefField and wires its
 * button to FarmManager.ClickOnFieldButtonCommand with this block and that field. UpdateField and
 * ContainsField match fields by fieldId, and UpdateLastField re-initialises the most recently
 * added one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Farm
{
    public class FieldBlock : MonoBehaviour
    {
        [HideInInspector]
        public List<Field> fields;
        [HideInInspector]
        public RectTransform rectTransform;

        public GameObject ObjLabelNeedBuySeed;

        public RectTransform fieldContainer;
        public PlanSeedManager planSeedManager;
        private FarmManager _farmManager;
        private BundleData _bd;

        public void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            // The picker stays hidden until a field needs it.
            planSeedManager.gameObject.SetActive(false);
        }

        /// <summary>
        /// Must run before AddField or UpdateField, since it creates the fields list they use.
        /// </summary>
        public void InitMe(FarmManager farmManager)
        {
            _farmManager = farmManager;
            fields = new List<Field>();
            planSeedManager.InitMe(farmManager);
        }

        public void AddField(FieldData fi)
        {
            var field = CreateField();
            // Field.Awake has already run during Instantiate, so field.rectTransform is set before
            // the SetParent below.
            field.InitMe(fi);
            fields.Add(field);
            field.rectTransform.SetParent(fieldContainer, false);
            // The lambda captures this particular field, so each button reports its own field to
            // the manager.
            field.btnCommand.onClick.AddListener(() =>
            {
                _farmManager.ClickOnFieldButtonCommand(this, field);
            });
        }

        private Field CreateField()
        {
            if (_bd == null)
            {
                _bd = new BundleData();
            }
            // The prefab is fetched once and kept in a static field shared by every block;
            // BundleData is created lazily on first use.
            if (FarmManager.prefField == null)
            {
                FarmManager.prefField = _bd.GetPrefabField();
            }
            var goField = Instantiate(FarmManager.prefField);

            return goField.GetComponent<Field>();
        }

        public Field UpdateField(FieldData fi)
        {
            Field picked = null;

            for (int i = 0; i < fields.Count; ++i)
            {
                // Only the first field with a matching fieldId is re-initialised; null is returned
                // when none matches.
                if (fields[i].fieldData.fieldId == fi.fieldId)
                {
                    picked = fields[i];
                    picked.InitMe(fi);
                    break;
                }
            }

            return picked;
        }

        public void UpdateLastField(FieldData fi)
        {
            // On an empty list the index is -1 and the call throws ArgumentOutOfRangeException.
            fields[fields.Count - 1].InitMe(fi);
        }

        public bool ContainsField(FieldData fi)
        {
            for (int i = 0; i < fields.Count; ++i)
            {
                if (fields[i].fieldData.fieldId == fi.fieldId)
                {
                    return true;
                }
            }
            return false;
        }

        public void ShowLabelNeedBuySeed()
        {
            ObjLabelNeedBuySeed.SetActive(true);
        }

        public void CloseLabelNeedBuySeed()
        {
            ObjLabelNeedBuySeed.SetActive(false);
        }
    }
}
