/*
 * Holds a fixed table of prop layouts, each a group of "type,x,y" strings; it ranks the groups by
 * a score summed from their types and hands them out one at a time without repeats. getInstant
 * builds the single instance once, filling, sorting and then sizing the shown-flags, so the
 * indices used by getData refer to sorted order. getData skips forward a random 1 to 7 groups from
 * the last pick, then walks ahead to the first unshown group, clearing all flags once every group
 * has been shown. Each returned group is parsed into DataSingle entries holding a type and a
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineData {

    /// <summary>
    /// One layout group; level is its score, lower for groups with more type 1, 2 and 4 entries and
    /// higher for groups with more type 3 entries.
    /// </summary>
    public class Combine
    {
        public int level = 0;
        public string[] data;

        public Combine(string[] data)
        {
            this.data = data;
            calLevel();
        }
        /// <summary>
        /// Skips scoring and pins level to int.MinValue, so the group sorts ahead of every scored
        /// group; the int argument is not read.
        /// </summary>
        public Combine(string[] data, int isFirst)
        {
            this.data = data;
            this.level = int.MinValue;
        }
        /// <summary>
        /// Sums per-entry weights: type 1 adds -1, type 2 adds -2, type 3 adds 6 and type 4 adds
        /// -12, while other types add nothing. Worked: the group with eight type-1 entries and one
        /// type-2 entry scores -8-2=-10, and a lone type-3 group scores 6. A type -1 entry resets
        /// level to int.MinValue/2, and later entries still add to it; halving leaves headroom for
        /// those additions.
        /// </summary>
        private void calLevel()
        {
            level = 0;
            for (int i = 0; i < data.Length; i++)
            {
                string[] fields = data[i].Split(',');
                // int.Parse throws FormatException if the first field is not an integer.
                int type = int.Parse(fields[0]);
                if (type == 1)
                {
                    level += -1;
                }
                else if (type == 2)
                {
                    level += -2;
                }
                else if (type == 3)
                {
                    level += 6;
                }
                else if (type == 4)//martwings
                {
                    level += -12;
                }
                else if (type == -1)
                {
                    level = int.MinValue / 2;
                }
            }
        }
    }
    public class DataSingle
    {
        /// <summary>
        /// Stays -1 until it is parsed from the entry's first field.
        /// </summary>
        public int type = -1;
        public Vector2 pos;
    }

    static CombineData instant = null;

    /// <summary>
    /// One flag per sorted group; 1 marks a group already shown in the current cycle.
    /// </summary>
    int[] isShow;

    /// <summary>
    /// Sorted index of the last group returned; -1 before any pick.
    /// </summary>
    int nowShowIndex = -1;

    List<Combine> list_combines = new List<Combine>();

    public CombineData()
    {

    }

    public static CombineData getInstant()
    {
        if (instant == null)
        {
            // Order matters: start sizes isShow from list_combines, so it must run after setData,
            // and sorting before any pick makes every index refer to sorted order.
            instant = new CombineData();
            instant.setData();
            instant.sortData();
            instant.analyze();
            instant.start();
        }
        return instant;
    }
    public DataSingle[] getData()
    {
        int num = list_combines.Count;
        // Random.Range with ints excludes the upper bound, so pass is 1 to 7. Worked: from
        // nowShowIndex 10 with pass 3, the walk begins at 13 and moves on to 14, 15 and so on past
        // shown groups. On the first call nowShowIndex is -1, so the walk begins at pass-1.
        int pass = Random.Range(1, 8);
        int temp = (nowShowIndex + pass) % num;
        int first = temp;
        while (true)
        {
            if (isShow[temp] != 0)
            {
                temp = (temp + 1) % num;
            }
            else
            {
                break;
            }
            // After a full wrap with every group shown, all flags are cleared and the walk's first
            // index is picked.
            if (temp == first)
            {
                for (int i = 0; i < isShow.Length; i++)
                {
                    isShow[i] = 0;
                }
                break;
            }
        }
        // The chosen group is marked shown so later calls skip it until the next reset.
        nowShowIndex = temp;
        isShow[nowShowIndex] = 1;
        return getData(temp);
    }
    DataSingle[] getData(int combineI)
    {
        Combine combine = list_combines[combineI];
        // Each entry splits on commas: field 0 is the type, and fields 1 and 2 are x and y.
        DataSingle[] dataSingles = new DataSingle[combine.data.Length];
        string[] datas = combine.data;
        for (int i = 0; i < datas.Length; i++)
        {
            string data = datas[i];
            string[] fields = data.Split(',');
            DataSingle dataSingle = new DataSingle();
            dataSingle.type = int.Parse(fields[0]);
            // float.Parse uses the current culture's number format.
            dataSingle.pos = new Vector2(float.Parse(fields[1]), float.Parse(fields[2]));
            dataSingles[i] = dataSingle;
        }
        return dataSingles;
    }
    private void sortData()
    {
        // Ascending by level, so the lowest-scoring groups come first and int.MinValue-level
        // groups lead.
        list_combines.Sort((Combine x, Combine y) => x.level.CompareTo(y.level));
    }
    private void analyze()
    {
        int sum = 0;
        foreach (Combine c in list_combines)
        {
            sum += c.level;
        }
    }
    public void start()
    {
        // Resets the cycle to no previous pick with every group unshown; it can also be called
        // after getInstant to restart the rotation.
        nowShowIndex = -1;
        isShow = new int[list_combines.Count];
        for (int i = 0; i < isShow.Length; i++)
        {
            isShow[i] = 0;
        }
    }
    void setData()
    {
        // Each string is type,x,y; 68 groups of one to nine entries are added, each scored by the
        // Combine constructor.
        List<string[]> strs = new List<string[]>();
        strs.Add(new string[] { "2,8,8", "1,0,8", "2,-8,8", "1,8,0", "3,0,0", "1,-8,0", "2,8,-8", "1,0,-8", "2,-8,-8" });
        strs.Add(new string[] { "1,6,6", "1,0,6", "1,-6,6", "1,6,0", "2,0,0", "1,-6,0", "1,6,-6", "1,0,-6", "1,-6,-6" });
        strs.Add(new string[] { "1,6,6", "2,0,6", "1,-6,6", "2,6,0", "2,0,0", "2,-6,0", "1,6,-6", "2,0,-6", "1,-6,-6" });
        strs.Add(new string[] { "3,11,9", "4,0,9", "3,-11,9", "1,11,-9", "3,0,-9", "1,-11,-9" });
        strs.Add(new string[] { "3,10,5", "2,0,5", "3,-10,5", "3,10,-5", "2,0,-5", "3,-10,-5" });
        strs.Add(new string[] { "1,5,3", "1,0,3", "1,-5,3", "2,5,-3", "2,0,-3", "2,-5,-3" });
        strs.Add(new string[] { "2,4,10", "2,4,0", "3,4,-10", "3,-4,10", "2,-4,0", "2,-4,-10" });
        strs.Add(new string[] { "3,4,10", "2,4,0", "2,4,-5", "3,-4,10", "2,-4,0", "2,-4,-5" });
        strs.Add(new string[] { "1,4,5", "1,4,0", "1,4,-5", "2,-4,5", "2,-4,0", "2,-4,-5" });
        strs.Add(new string[] { "3,0,11", "2,10,3", "2,-10,3", "3,8,-8", "3,-8,-8", "4,0,1" });
        strs.Add(new string[] { "4,0,11", "2,10,2", "2,-10,2", "1,5,-8", "1,-5,-8", "3,0,1" });
        strs.Add(new string[] { "2,0,11", "1,10,2", "1,-10,2", "1,5,-8", "1,-5,-8", "2,0,1" });
        strs.Add(new string[] { "3,4,4", "3,-4,4", "4,-11,0", "4,11,0", "3,4,-4", "3,-4,-4" });
        strs.Add(new string[] { "1,4,7", "1,-4,7", "1,-8,0", "1,8,0", "2,4,-7", "2,-4,-7" });
        strs.Add(new string[] { "1,0,3", "1,8,3", "1,-8,3", "2,4,-3", "2,-4,-3" });
        strs.Add(new string[] { "2,0,5", "3,10,5", "3,-10,5", "2,5,-5", "2,-5,-5" });
        strs.Add(new string[] { "3,0,5", "2,10,5", "2,-10,5", "2,5,-5", "2,-5,-5" });
        strs.Add(new string[] { "3,0,11", "2,10,11", "2,-10,11", "3,0,-11", "4,0,0" });  //通过 9.12
        strs.Add(new string[] { "2,0,10", "2,10,10", "2,-10,10", "3,0,-10", "2,0,0" });
        strs.Add(new string[] { "3,0,10", "4,10,0", "4,-10,0", "3,0,-10", "3,0,0" }); //通过 9.12
        strs.Add(new string[] { "2,0,10", "3,10,0", "3,-10,0", "2,0,-10", "2,0,0" });//通过 9.12
        strs.Add(new string[] { "2,0,10", "2,10,0", "2,-10,0", "2,0,-10", "3,0,0" }); //通过 9.12
        strs.Add(new string[] { "1,0,8", "1,8,0", "1,-8,0", "1,0,-8", "2,0,0" }); //通过 9.12
        strs.Add(new string[] { "2,0,11", "1,10,2", "1,-10,2", "1,5,-8", "1,-5,-8" });  //通过 9.12
        strs.Add(new string[] { "3,0,13", "2,10,2", "2,-10,2", "2,5,-8", "2,-5,-8" });  //通过 9.12
        strs.Add(new string[] { "2,0,15", "3,12,2", "3,-12,2", "2,6,-10", "2,-6,-10" });  //通过 9.12
        strs.Add(new string[] { "3,0,15", "3,12,2", "3,-12,2", "4,6,-10", "4,-6,-10" });  //通过 9.12
        strs.Add(new string[] { "2,0,-6", "1,3,0", "1,-3,0", "1,6,6", "1,-6,6" });
        strs.Add(new string[] { "2,0,-8", "2,4,0", "2,-4,0", "3,10,10", "3,-10,10" });
        strs.Add(new string[] { "3,0,-10", "4,4,0", "4,-4,0", "3,10,10", "3,-10,10" });
        strs.Add(new string[] { "3,0,-10", "2,4,0", "2,-4,0", "3,10,10", "3,-10,10" });
        strs.Add(new string[] { "3,0,-10", "2,4,0", "2,-4,0", "2,8,10", "2,-8,10" });
        strs.Add(new string[] { "3,0,0", "3,0,10", "2,0,20", "3,0,-10", "2,0,-20" }); //通过 9.12
        strs.Add(new string[] { "2,0,0", "2,0,5", "3,0,13", "2,0,-5", "3,0,-13" });  //通过 9.12
        strs.Add(new string[] { "4,0,0", "3,0,11", "3,0,22", "3,0,-11", "3,0,-22" });  //通过 9.12
        strs.Add(new string[] { "4,0,0", "3,0,11", "1,0,20", "3,0,-11", "1,0,-20" });  //通过 9.12
        strs.Add(new string[] { "3,0,0", "2,0,9", "1,0,14", "2,0,-9", "1,0,-14" });  //通过 9.12
        strs.Add(new string[] { "3,0,0", "1,0,9", "1,0,14", "1,0,-9", "1,0,-14" });  //通过 9.12
        strs.Add(new string[] { "2,0,0", "1,0,5", "1,0,10", "1,0,-5", "1,0,-10" });  //通过 9.12
        strs.Add(new string[] { "1,0,0", "1,0,5", "1,0,10", "1,0,-5", "1,0,-10" });  //通过 9.12
        strs.Add(new string[] { "1,0,0", "3,-9,-9", "1,-9,7", "3,9,-9", "1,9,7" });  //通过 9.12
        strs.Add(new string[] { "2,0,0", "2,-9,-7", "3,-9,9", "2,9,-7", "3,9,9" });  //通过 9.12
        strs.Add(new string[] { "2,0,0", "3,-9,-9", "3,-9,9", "3,9,-9", "3,9,9" });  //通过 9.12
        strs.Add(new string[] { "4,0,0", "3,-9,-9", "3,-9,9", "3,9,-9", "3,9,9" });  //通过 9.12
        strs.Add(new string[] { "3,0,0", "2,-7,-7", "2,-7,7", "2,7,-7", "2,7,7" });  //通过 9.12
        strs.Add(new string[] { "3,0,0", "1,-7,-7", "1,-7,7", "1,7,-7", "1,7,7" });  //通过 9.12
        strs.Add(new string[] { "3,0,11", "3,-10,-8", "3,10,-8", "4,0,0" });
        strs.Add(new string[] { "2,0,8", "1,-7,-5", "1,7,-5", "3,0,0" });  //通过 9.12
        strs.Add(new string[] { "4,0,8", "1,-7,-5", "1,7,-5", "3,0,0" });  //通过 9.12
        strs.Add(new string[] { "1,0,8", "1,-7,-5", "1,7,-5", "3,0,0" });
        strs.Add(new string[] { "2,0,8", "2,-7,-5", "2,7,-5", "3,0,0" });
        strs.Add(new string[] { "2,0,5", "2,0,-5", "3,9,0", "3,-9,0" });
        strs.Add(new string[] { "2,0,5", "3,0,-8", "2,5,0", "2,-5,0" });  //通过 9.12
        strs.Add(new string[] { "3,0,8", "2,0,-5", "2,5,0", "2,-5,0" });  //通过 9.12
        strs.Add(new string[] { "1,0,5", "1,0,-5", "1,-3,0", "1,3,0" });
        strs.Add(new string[] { "3,8,8", "3,8,-8", "3,-8,8", "3,-8,-8" });  //通过 9.12
        strs.Add(new string[] { "1,3,3", "1,3,-3", "1,-3,3", "1,-3,-3" });  //通过 9.12
        strs.Add(new string[] { "1,0,3", "1,5,-3", "1,-5,-3" });  //通过 9.12
        strs.Add(new string[] { "3,0,5", "2,7,-5", "2,-7,-5" });  //通过 9.12
        strs.Add(new string[] { "4,0,5", "3,11,-5", "3,-11,-5" });  //通过 9.12
        strs.Add(new string[] { "1,0,0", "1,10,0", "1,-10,0" });  //通过 9.12
        strs.Add(new string[] { "3,0,0", "2,10,0", "2,-10,0" });  //通过 9.12
        strs.Add(new string[] { "2,0,0", "3,10,0", "3,-10,0" });  //通过 9.12
        strs.Add(new string[] { "2,0,0", "1,0,8", "1,0,-8" });
        strs.Add(new string[] { "3,0,0", "2,0,8", "2,0,-8" });  //通过 9.12
        strs.Add(new string[] { "2,0,0", "3,0,12", "3,0,-12" });  //通过 9.12
        strs.Add(new string[] { "3,0,0" });  //通过 9.12
        strs.Add(new string[] { "4,0,0" }); //通过 9.12

        foreach (string[] s in strs)
        {
            list_combines.Add(new Combine(s));
        }
    }
}
