using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LaSys
{
    /// <summary>
    /// The save slots of a folder: "folder/savedata/avatarNNNN" ("saveNNNN" for the model folder),
    /// filled when the file is on disk or in the character book. Thumbnails are read from
    /// "folder/thumbnail/name".
    /// </summary>
    public class SaveData
    {
        const int SLOT_NUM = 36;

        List<SaveUnit> m_units = new List<SaveUnit>();
        public List<SaveUnit> Units
        {
            get { return m_units; }
        }

        public SaveData(string folderName, ContentManager content)
            : this(folderName, content, null)
        {
        }

        public SaveData(string folderName, ContentManager content, CharacterData charData)
        {
            string prefix = folderName == "model" ? "save" : "avatar";
            for (int i = 0; i < SLOT_NUM; i++)
            {
                var unit = new SaveUnit();
                unit.Name = prefix + i.ToString("0000");
                unit.Exist = File.Exists("Content/" + folderName + "/savedata/" + unit.Name + ".avb")
                    || (charData != null && charData.m_avtObjectDic.ContainsKey(unit.Name));
                unit.Sprite = unit.Exist
                    ? new Sprite(content.Load<Texture2D>(folderName + "/thumbnail/" + unit.Name))
                    : new Sprite("NO_DATA_ICON");
                m_units.Add(unit);
            }
        }
    }
}
