/*
 * Holds one search filter's settings: a column name, a type string, a display label, a messaging
 * item type and a tool-strip flag. Each property reads and writes its own field with no checks, so
 * nulls and any values are kept as given.
 */
namespace SelriVel.Tools.SearchUI
{
    using System;

    /// <summary>
    /// Formatter-based serialization stores these private fields by name, so renaming them changes
    /// the serialized shape.
    /// </summary>
    [Serializable]
    internal class FilterCriteria
    {
        private string column_name;
        private string data_type;
        private string display_name;
        private MessagingItemType itemType;
        private bool addedInToolStrip;

        public string Name {
           
            get => 
                this.column_name;
            
            set => 
                this.column_name = value;
        }

        public string FieldType {
          
            get => 
                this.data_type;
            
            set => this.data_type = value;
        }

        public string Display_name {
           
            get => 
                this.display_name;
            
            set => 
                this.display_name = value;
        }

        public MessagingItemType ItemType {
            
            get => 
                this.itemType;
            
            set => 
                this.itemType = value;
        }

        public bool isAddedInToolStrip {
            
            get => 
                this.addedInToolStrip;
            
            set => 
                this.addedInToolStrip = value;
        }
    }
}
