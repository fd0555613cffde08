/*
 * Reads a cell project from an XML file into typed collections and passes tune requests to a
 * CellRuntime. The constructor takes the root's Name, builds one PmWorkArea per WorkArea element
 * and one PmProduct per Item element, and fills each object from its element's attributes by
 * reflection (Fill). It loads each object's child elements into a keyed tune collection, then
 * loads the two limits elements the same way (Load). Each Set or Reset method calls the runtime
 * synchronously and then raises its event with the returned status, whether SUCCESS or FAILURE, so
 * subscribers must test Status themselves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace DRAVEVIO.Robotics.Processes.PickMaster
{
    public enum PMRC_STATUS
    {
        SUCCESS,
        FAILURE
    }

    public enum PMRC_WORK_AREA_TUNE_PARAMETER
    {
        PMRC_WORK_AREA_TUNE_SIZE_Z,
        PMRC_WORK_AREA_TUNE_OFFSET_OF_X,
        PMRC_WORK_AREA_TUNE_OFFSET_OF_Y,
        PMRC_WORK_AREA_TUNE_OFFSET_OF_Z,
        PMRC_WORK_AREA_TUNE_OFFSET_OF_ANGLE
    }

    /// <summary>
    /// PMRC_PRODUCT_TUNE_UNDEFINED is the zero member, so an unset field of this type holds it.
    /// </summary>
    public enum PMRC_PRODUCT_TUNE_PARAMETER
    {
        PMRC_PRODUCT_TUNE_UNDEFINED,
        PMRC_PRODUCT_TUNE_MAX_SPPED,
        PMRC_PRODUCT_TUNE_MAX_ORI_SPEED,
        PMRC_PRODUCT_TUNE_ACC,
        PMRC_PRODUCT_TUNE_DELAY_PICK,
        PMRC_PRODUCT_TUNE_DELAY_PLACE,
        PMRC_PRODUCT_TUNE_SIZE_Z,
        PMRC_PRODUCT_TUNE_TIMEOUT_PICK,
        PMRC_PRODUCT_TUNE_TIMEOUT_PLACE
    }

    public delegate void WATuneEventHandler(object sender, PmProject.WATuneEventArgs e);
    public delegate void ProductTuneEventHandler(object sender, PmProject.ProductTuneEventArgs e);
    public delegate void ResetTuneEventHandler(object sender, PmProject.ResetTuneEventArgs e);

    /// <summary>
    /// The project of the cell: its work areas and items with their tune values and limits. It
    /// sends tune requests to the cell runtime and reports the runtime's answer through its events.
    /// </summary>
    public class PmProject
    {
        public enum Workareas
        {
            INFEEDER,
            OUTFEEDER,
            OUTFEED_SEP_TR,
            OUTFEED_SEP_RV,
            OUTFEED_TRIGGER_ONLY
        }

        /// <summary>
        /// Value is a double, but the Set methods take a float, so the value reaches subscribers
        /// widened from float precision.
        /// </summary>
        public class WATuneEventArgs : EventArgs
        {
            public PMRC_STATUS Status;
            public double Value;
        }

        public class ProductTuneEventArgs : EventArgs
        {
            public PMRC_STATUS Status;
            public double Value;
        }

        public class ResetTuneEventArgs : EventArgs
        {
            public PMRC_STATUS Status;
        }

        public event WATuneEventHandler WATuneData;
        public event ProductTuneEventHandler ProductTuneData;
        public event ResetTuneEventHandler ResetTuneData;

        /// <summary>
        /// Set once in the constructor; every tune and reset request goes through this object.
        /// </summary>
        private readonly CellRuntime _runtime;

        public string Name;
        /// <summary>
        /// Work areas in document order; an index here is the element's position among the WorkArea
        /// elements.
        /// </summary>
        public readonly PmCollection<PmWorkArea> TuningCollection = new PmCollection<PmWorkArea>();
        public readonly PmCollection<PmProduct> ProductTuningCollection = new PmCollection<PmProduct>();
        /// <summary>
        /// Limits keyed by each child's Key attribute; TuningLimitsCollection comes from
        /// WorkAreaLimits and TuningProdLimitsCollection from ItemLimits.
        /// </summary>
        public readonly PmKeyedCollection<PmTuneLimits> TuningLimitsCollection = new PmKeyedCollection<PmTuneLimits>();
        public readonly PmKeyedCollection<PmTuneLimits> TuningProdLimitsCollection = new PmKeyedCollection<PmTuneLimits>();

        /// <summary>Reads the project from its XML file; element and attribute names are those of the model.</summary>
        public PmProject(string fileName, CellRuntime runtime)
        {
            _runtime = runtime;
            XElement root = XDocument.Load(fileName).Root;
            // The explicit string cast gives null when the attribute is absent, and CaptionText
            // then ends in "- ".
            Name = (string)root.Attribute("Name");
            foreach (XElement element in root.Elements("WorkArea"))
            {
                PmWorkArea workArea = Fill(new PmWorkArea(), element);
                // The work area's own child elements become its tune entries, keyed by their Key
                // attributes.
                Load(workArea.TuningCollection, element);
                TuningCollection.Add(workArea);
            }
            foreach (XElement element in root.Elements("Item"))
            {
                PmProduct product = Fill(new PmProduct(), element);
                Load(product.TuningCollection, element);
                ProductTuningCollection.Add(product);
            }
            // Both limits elements are required: Element returns null when one is absent, and Load
            // then has no parent to enumerate.
            Load(TuningLimitsCollection, root.Element("WorkAreaLimits"));
            Load(TuningProdLimitsCollection, root.Element("ItemLimits"));
        }

        public string CaptionText(string title)
        {
            // For example, a title of "Tune" and a Name of "Sample cell" give "Tune - Sample
            // cell".
            return string.Format("{0} - {1}", title, Name);
        }

        public void SetWorkAreaTune(int index, float value, int id, PMRC_WORK_AREA_TUNE_PARAMETER parameter)
        {
            // The event is raised after the runtime call returns, carrying the requested value
            // rather than a value read back from the runtime.
            PMRC_STATUS status = _runtime.SetWorkAreaTune(index, value, id, parameter);
            // Raised only when someone has subscribed; the caller gets no return value and learns
            // the status only through this event.
            if (WATuneData != null)
                WATuneData(this, new WATuneEventArgs { Status = status, Value = value });
        }

        public void SetProductTune(int index, float value, int id, bool applyToLowerLayers, PMRC_PRODUCT_TUNE_PARAMETER parameter)
        {
            // applyToLowerLayers is passed through unchanged; this class never decides it.
            PMRC_STATUS status = _runtime.SetProductTune(index, value, id, applyToLowerLayers, parameter);
            if (ProductTuneData != null)
                ProductTuneData(this, new ProductTuneEventArgs { Status = status, Value = value });
        }

        public void ResetTuneValues()
        {
            PMRC_STATUS status = _runtime.ResetTuneValues();
            if (ResetTuneData != null)
                ResetTuneData(this, new ResetTuneEventArgs { Status = status });
        }

        /// <summary>
        /// One object per child element, keyed by its Key attribute. Dictionary.Add throws on a
        /// duplicate Key, and throws on a missing Key because the cast gives null. Fill also sees
        /// Key, but none of the filled types has a field of that name, so Fill skips it.
        /// </summary>
        private static void Load<T>(PmKeyedCollection<T> collection, XElement parent) where T : class, new()
        {
            foreach (XElement element in parent.Elements())
                collection.Add((string)element.Attribute("Key"), Fill(new T(), element));
        }

        /// <summary>
        /// Sets each public field whose name matches an attribute's local name exactly, since
        /// GetField is case-sensitive. Attributes with no matching field are ignored, and fields
        /// with no attribute keep their defaults. For example, Id="3" becomes the int 3 through
        /// ChangeType, and WorkareaType="OUTFEEDER" becomes Workareas.OUTFEEDER through Enum.Parse.
        /// The invariant culture makes "0.2" read as 0.2 on any machine locale; text that cannot be
        /// converted throws.
        /// </summary>
        private static T Fill<T>(T target, XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                // The lookup uses the static type T, not the runtime type of target.
                FieldInfo field = typeof(T).GetField(attribute.Name.LocalName);
                if (field != null)
                    field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, attribute.Value)
                        : Convert.ChangeType(attribute.Value, field.FieldType, CultureInfo.InvariantCulture));
            }
            return target;
        }
    }

    /// <summary>
    /// Item is the List indexer under a method name, so an index out of range throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public class PmCollection<T> : List<T>
    {
        public T Item(int index)
        {
            return this[index];
        }
    }

    /// <summary>
    /// Keys use the default ordinal comparer, so "Speed" and "speed" are different entries.
    /// </summary>
    public class PmKeyedCollection<T> : Dictionary<string, T> where T : class
    {
        /// <summary>The entry for key, or null where the project has none.</summary>
        public T Item(string key)
        {
            T value;
            return TryGetValue(key, out value) ? value : null;
        }
    }

    public class PmWorkArea
    {
        public string Name;
        public int Id;
        public PmProject.Workareas WorkareaType;
        public readonly PmTuneValuesCollection TuningCollection = new PmTuneValuesCollection();
    }

    public class PmProduct
    {
        public string Name;
        public int Id;
        public int Tune_Index;
        public readonly PmProductTuneValuesCollection TuningCollection = new PmProductTuneValuesCollection();
    }

    /// <summary>A work area's tune entries: "trans", "trans_default", "rot", "rot_default".</summary>
    public class PmTuneValuesCollection : PmKeyedCollection<PmTuneValues> { }

    /// <summary>An item's tune entries: "Speed", "Acceleration", "Dwell", "Size", "Activate" and their "_default".</summary>
    public class PmProductTuneValuesCollection : PmKeyedCollection<PmProductTuneValues> { }

    public class PmTuneValues
    {
        public double TransX, TransY, TransZ;
        public int TransXIncr, TransYIncr, TransZIncr, TransZAngleIncr;
        public double Rotq1, Rotq2, Rotq3, Rotq4;
        public double x_angle, y_angle, z_angle;
    }

    public class PmProductTuneValues
    {
        /// <summary>
        /// Each field is filled from the XML attribute of the same name; a field with no attribute
        /// stays 0.
        /// </summary>
        public double Vtcp, Vori, Acc, Picktime, Placetime, SizeZ, Pickactivation, Placeactivation;
        public int TcpIncr, OriIncr, AccIncr, PickIncr, PlaceIncr, SizeIncr, PickActivationIncr, PlaceActivationIncr;
        public double Vtcpdef, Voridef, Accdef, Picktimedef, Placetimedef, SizedefZ, Pickactivationdef, Placeactivationdef;
    }

    public class PmTuneLimits
    {
        public double x_min, x_max, y_min, y_max, z_min, z_max, angle_z_min, angle_z_max;
        public double V_tcp_min, V_tcp_max, V_ori_min, V_ori_max, Accmax_min, Accmax_max;
        public double PickTime_min, PickTime_max, PlaceTime_min, PlaceTime_max;
        public double PickActivation_min, PickActivation_max, PlaceActivation_min, PlaceActivation_max;
    }
}
