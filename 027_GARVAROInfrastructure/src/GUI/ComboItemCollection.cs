/*
 * Binds typed values to a ComboBoxEx: each ComboItem becomes an editor item whose text and image
 * come from the description and image and whose Tag holds the typed item. The selection methods
 * read values back through that Tag, so the combo must only hold items added by Init.
 */
using System.Collections.Generic;
using System.Drawing;

using DevComponents.DotNetBar.Controls;

namespace GARVARO.Infrastructure.GUI
{
    public class ComboItem<T>
    {
        public ComboItem(string description, T value, Image image = null)
        {
            Description = description;
            Value = value;
            Image = image;
        }

        public ComboItem(Image img, T value)
        {
            Image = img;
            Description = string.Empty;
            Value = value;
        }

        public string Description { get; set; }
        public T Value { get; set; }
        public Image Image { get; set; }
        public string Tooltip { get; set; }
    }

    public class ComboItemCollection<T>
    {
        private readonly ComboBoxEx _cmb;
        private readonly List<ComboItem<T>> _itemList;

        public ComboItemCollection(ComboBoxEx cmb, params ComboItem<T>[] itemList)
        {
            _cmb = cmb;

            // Copies the caller's items into a new list, so later changes to the passed array do
            // not affect the combo.
            _itemList = new List<ComboItem<T>>(itemList);

            Init();
        }

        public ComboItemCollection(ComboBoxEx cmb, List<ComboItem<T>> itemList)
        {
            _cmb = cmb;

            _itemList = new List<ComboItem<T>>(itemList);

            Init();
        }

        public ComboItemCollection(ComboBoxEx cmb, ComboItemCollection<T> copyCollection)
        {
            _cmb = cmb;

            // No copy is made here; both collections refer to the same list instance.
            _itemList = copyCollection._itemList;

            Init();
        }

        private void Init()
        {
            // Existing combo entries are cleared first, so the combo shows only this collection's
            // items.
            _cmb.Items.Clear();

            foreach (ComboItem<T> data in _itemList)
            {
                DevComponents.Editors.ComboItem item = new DevComponents.Editors.ComboItem();

                item.Text = data.Description;
                item.Image = data.Image;
                item.Tag = data;
                _cmb.Items.Add(item);
            }
        }

        /// <summary>
        /// The first item whose value equals the argument is selected; if none matches, the current
        /// selection stays as it was.
        /// </summary>
        public void SetSelected(T value, bool selectFirstIfNotFound = false)
        {
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                if (((_cmb.Items[i] as DevComponents.Editors.ComboItem).Tag as ComboItem<T>).Value.Equals(value))
                {
                    _cmb.SelectedIndex = i;
                    break;
                }
            }

            // This only picks index 0 when nothing is selected at all, so an earlier selection
            // survives a failed lookup.
            if (selectFirstIfNotFound)
                SelectFirstIfNone();
        }

        public void SetSelected(System.Func<T, bool> compareFunc, bool selectFirstIfNotFound = false)
        {
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                var comboItem = (_cmb.Items[i] as DevComponents.Editors.ComboItem).Tag as ComboItem<T>;

                if (compareFunc(comboItem.Value))
                {
                    _cmb.SelectedIndex = i;
                    break;
                }
            }
            
            if (selectFirstIfNotFound)
                SelectFirstIfNone();
        }


        public void SelectFirstIfNone()
        {
            if (_cmb.SelectedIndex < 0 && _cmb.Items.Count > 0)
                _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// With no selection and fallbackToFirst set, the first item's value is returned without
        /// changing the selection; an empty combo gives default(T), for example 0 for int.
        /// </summary>
        public T GetSelected(bool fallbackToFirst = true)
        {
            var item = _cmb.SelectedItem as DevComponents.Editors.ComboItem;


            if (item == null && fallbackToFirst && _cmb.Items.Count > 0)
                item = _cmb.Items[0] as DevComponents.Editors.ComboItem;

            if (item == null)
                return default(T);


            return ((ComboItem<T>)item.Tag).Value;
        }

    }
}
