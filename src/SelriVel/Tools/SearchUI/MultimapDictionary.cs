/*
 * Keeps a map from string keys to lists of values, so one key can hold many values, including
 * repeats. Add and AddRange create a key's list on first use and append to it. Remove drops one
 * value and deletes the key once its list is empty. TryGetValue hands back the list stored in the
 * dictionary. Every method except TryGetValue's own setup logs and swallows exceptions through
 * SearchUserControl.LogError, so a failed call, such as one with a null key, returns normally
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace SelriVel.Tools.SearchUI
{
    [Serializable]
    class MultimapDictionary
    {
        #region variable declaration

        private const String CLASS_NAME = "MultimapDictionary";

        private int m_count;

        private Dictionary<string, ArrayList> m_dictionary;
        
        #endregion

        #region Get/Set Property

        /// <summary>
        /// Counts keys, not values: after Add("a", 1) and Add("a", 2) it is 1.
        /// </summary>
        public int Count
        {
            get
            {
                return m_dictionary.Count;
            }
        }

        /// <summary>
        /// Assigning replaces the whole backing map, and every later call acts on the assigned
        /// dictionary.
        /// </summary>
        public Dictionary<string, ArrayList> ObjMultimapDictionary
        {
            get
            {
                return m_dictionary;
            }
            set
            {
                m_dictionary = value;
            }
        }
                
        #endregion
        
        #region Constructor, Destructor

        public MultimapDictionary()
        {
            try
            {
                m_dictionary = new Dictionary<string, ArrayList>();
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, CLASS_NAME, exc);
             }            
        }

        ~MultimapDictionary()
        {
            try
            {
                m_dictionary = null;
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "Destructor MultimapDictionary", exc);
             }            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Values are appended in call order, and adding the same value twice keeps both copies.
        /// </summary>
        public void Add(string p_key, object p_value)
        {
            try
            {
                ArrayList values;
                
                if (!m_dictionary.TryGetValue(p_key, out values))
                {
                    values = new ArrayList();
                    m_dictionary.Add(p_key, values);
                }

                values.Add(p_value);                
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "Add", exc);
            }            
        }

        /// <summary>
        /// The key is created before the copy loop, so an empty p_values still leaves the key
        /// mapped to an empty list.
        /// </summary>
        public void AddRange(string p_key, ArrayList p_values)
        {
            try
            {
                ArrayList values;
                
                if (!m_dictionary.TryGetValue(p_key, out values))
                {
                    values = new ArrayList();
                    m_dictionary.Add(p_key, values);
                }
                foreach (object itemValue in p_values)
                {
                    values.Add(itemValue);
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "Add", exc);
            }
        }
        
        public void Remove(string p_key, object p_value)
        {
            try
            {
                ArrayList values;

                if (m_dictionary.TryGetValue(p_key, out values))
                {
                    // ArrayList.Remove drops only the first element equal to p_value, and nothing
                    // if none matches.
                    values.Remove(p_value);

                    // Deleting the emptied key keeps Count and TryGetValue from reporting a key
                    // that has no values left.
                    if (values.Count == 0)
                    {
                        m_dictionary.Remove(p_key);
                    }
                }
            }
            catch(Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "Remove", exc);
             }
        }
        
        public bool TryGetValue(string p_key, out ArrayList p_valueList)
        {
            bool bSuccess = false;
            p_valueList = new ArrayList();
            try
            {
                // On a miss Dictionary.TryGetValue writes null into the out list, replacing the
                // list created above, so callers must check the return value before using the
                // list.
                if (m_dictionary.TryGetValue(p_key, out p_valueList))
                {
                    bSuccess = true;
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "TryGetValue", exc);
            }
            return bSuccess;
        }

        #endregion
    }
}
