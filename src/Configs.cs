/*
 * Holds a fixed, indexed table of device and sensor entries and maps between entry names and slot
 * numbers. Each entry has a display name, a one-letter output type and a minimum version string.
 * The constructor fills slots 1 to 21 and leaves slot 0 and slots 22 to 1023 null. Each getter
 * returns an empty string for a null slot.
 */
using System;

namespace ElviTor
{
    class Configs
    {
        /// <summary>
        /// One past the last filled slot, 22 here; GetCnr searches only below it.
        /// </summary>
        public int count;
        Configurations[] conf;

        public Configs()
        {
            conf = new Configurations[1024];
            for (int i = 0; i < conf.Length; i++)
            {
                conf[i] = null;
            }
            int cnt = 1;
            // The array index is evaluated before the cnt++ in the argument, so each entry's index
            // equals its own slot: this first entry goes into slot 1 with index 1.
            conf[cnt] = new Configurations(cnt++, "Please select a device!", "", "");

            conf[cnt] = new Configurations(cnt++, "-------------- Voltage output -------------", "", "");
            conf[cnt] = new Configurations(cnt++, "-------------- Current output -------------", "", "");
            conf[cnt] = new Configurations(cnt++, "--------------- Current loop --------------", "", "");
            conf[cnt] = new Configurations(cnt++, "", "", "");

            conf[cnt] = new Configurations(cnt++, "MUFPT-U", "U", "0.0");
            conf[cnt] = new Configurations(cnt++, "MUFPT-I", "I", "0.0");
            conf[cnt] = new Configurations(cnt++, "MUFTC-U", "U", "0.0");
            conf[cnt] = new Configurations(cnt++, "MUFTC-I", "I", "0.0");
            conf[cnt] = new Configurations(cnt++, "Hirschmann 4..20mA 2L", "I", "0.0");
            conf[cnt] = new Configurations(cnt++, "Hirschmann 4..20mA 3L", "I", "0.0");

            conf[cnt] = new Configurations(cnt++, "Please select the sensor!", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "PT100/PT1000", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "TYP K", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "TYP J", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "TYP T", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "TYP N", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "TYP S", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "TYP E", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "TYP B", "", "0.0");
            conf[cnt] = new Configurations(cnt++, "TYP R", "", "0.0");

            count = cnt;
        }

        /// <summary>
        /// A cnr outside 0..1023 throws IndexOutOfRangeException rather than returning an empty
        /// string.
        /// </summary>
        public string GetName(int cnr)
        {
            if(conf[cnr] != null)
            {
                return conf[cnr].name;
            }
            return "";
        }

        public string GetOutType(int cnr)
        {
            if(conf[cnr] != null)
            {
                return conf[cnr].outtype;
            }
            return "";
        }

        public string GetMinVersion(int cnr)
        {
            if(conf[cnr] != null)
            {
                return conf[cnr].minVersion;
            }
            return "";
        }

        /// <summary>
        /// Linear search from slot 0 that returns the first slot whose name matches exactly, so a
        /// duplicate name yields its lowest slot: an empty string gives 5. An unknown name returns
        /// 0, a slot that never holds an entry. A null configName throws NullReferenceException.
        /// </summary>
        public int GetCnr(string configName)
        {
            for (int i = 0; i < count; i++)
            {
                if(conf[i] != null)
                {
                    if (configName.Equals(conf[i].name))
                    {
                        return i;
                    }
                }
                
            }
            return 0;
        }


        /// <summary>
        /// One table row; index mirrors the slot it is stored in.
        /// </summary>
        class Configurations
        {
            public int index;
            public String name;
            public String outtype;
            public String minVersion;

            public Configurations(int i, String n, String o, String m)
            {
                index = i;
                name = n;
                outtype = o;
                minVersion = m;
            }
        }

    }
}
