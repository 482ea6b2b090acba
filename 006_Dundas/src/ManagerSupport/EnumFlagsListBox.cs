using System;
using System.Windows.Forms;
using System.Drawing.Design;

namespace ManagerSupport {
    internal class EnumFlagsListBox : CheckedListBox {
       
        object _editValue;// Selected enum values.
        Type _enumType;// Enum type.

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumFlagsListBox"/> class.
        /// </summary>
        /// <param name="editValue">Initial edit value.</param>
        /// <param name="editType">Type.</param>
        public EnumFlagsListBox(object editValue, Type editType) {
            _editValue = editValue;
            _enumType = editType;

            BorderStyle = BorderStyle.None;
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        void InitializeComponent() {
            if (!_enumType.IsEnum) {
                throw new ArgumentException(ResourceStrings.a("ᒾᒲᒉᓝᓢᓙᓎᒉᓎᓍᓒᓝᓘᓛᒉᓖᓊᓢᒉᓋᓎᒉᓜᓎᓝᒉᓏᓘᓛᒉᓝᓑᓎᒉᓎᓗᓞᓖᓎᓛᓊᓝᓒᓘᓗᓜᒉᓘᓗᓕᓢᒗ"));
            }

            if (Enum.GetUnderlyingType(_enumType) != typeof(int)) {
                throw new ArgumentException(ResourceStrings.a("ᒾᒲᒉᓝᓢᓙᓎᒉᓎᓍᓒᓝᓘᓛᒉᓖᓊᓢᒉᓋᓎᒉᓜᓎᓝᒉᓏᓘᓛᒉᓝᓑᓎᒉᓎᓗᓞᓖᓎᓛᓊᓝᓒᓘᓗᓜᒉᓠᓒᓝᓑᒉᒲᓗᓝᒜᒛᒉᓞᓗᓍᓎᓛᓕᓢᓒᓗᓐᒉᓝᓢᓙᓎᒉᓘᓗᓕᓢᒗ"));
            }

            int result = 0;
            if (_editValue!=null) {
                result = (int)_editValue;
            }

            foreach (object enumItem in Enum.GetValues(_enumType)) {
                int val = (int)enumItem;
                if (val!=0) {
                    bool @checked = (result & val) == val;
                    Items.Add(Enum.GetName(_enumType, enumItem), @checked);
                }
            }
        }

        /// <summary>
        /// Gets the combined value of the checked items.
        /// </summary>
        /// <returns>Combined enum value.</returns>
        public object GetCheckedValue(){
            int result=0;
            foreach (object enumItem in CheckedItems){
                int val = (int)Enum.Parse(_enumType, (string)enumItem);
                result |= val;
            }

            return Enum.ToObject(_enumType, result);
        }
    }
}
