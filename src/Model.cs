/*
 * Holds one simulated device: six sensor inputs and seven computed coefficients as Param objects,
 * with the native model reached through DLL. ModelCalc reads the sensor values and computes
 * hot-point temperature and moisture. It then writes each coefficient and combines them into
 * Ktts_sum. Finally it copies the native archive into Archive through an unmanaged buffer that
 * lives from construction until finalization. SensReset restores sensor starting values and sets
 * every coefficient to 1.0, while a visibility handler keeps at least one sensor shown.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace ModelTester
{
    public class Model : INotifyPropertyChanged
    {
        /// <summary>
        /// Sized to Marshal.SizeOf(ModelArchive) in the constructor; get_model_archive writes into
        /// it and GetArchive reads it back.
        /// </summary>
        private IntPtr Ptr;
        /// <summary>
        /// Counts ModelCalc calls on DEVICE_T35 only. Calls 1 to 9 just increment it; the 10th
        /// resets it to 0 and recomputes Ktts_eso, so cooling is refreshed every tenth step.
        /// </summary>
        private int min6_counter;
        public event PropertyChangedEventHandler? PropertyChanged;
        public enDeviceType type { get; set; }
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }
        /// <summary>
        /// The native call fills the buffer before PtrToStructure copies it into a new managed
        /// ModelArchive; without it the copy would read whatever the buffer held.
        /// </summary>
        public void GetArchive(){
            DLL.GetModelArchive(Ptr);
            this.Archive = (ModelArchive?)Marshal.PtrToStructure(Ptr, typeof(ModelArchive));
        }
        /// <summary>
        /// Order matters: hpt and HumOil feed HumIsol, HumOil and HumIsol feed Ktts_hum, and every
        /// coefficient is written before Ktts_sum combines them.
        /// </summary>
        public void ModelCalc(DeviceSettings settings)
        {
            float hpt, HumOil, HumIsol;
            if (type== enDeviceType.DEVICE_T35)
            {
                if(++min6_counter == 10 )
                {
                    min6_counter = 0;
                    Ktts_eso.Value = DLL.calc_cooling(Tb.Value, Tenv.Value, Kn.Value);
                }
                    
                hpt = DLL.hotpoint_temp(Tb.Value, Kn.Value, settings.Tnntn);
                
            }
            else
            {
                // Other device types pass a fixed load factor of 1.0 instead of Kn.
                hpt = DLL.hotpoint_temp(Tb.Value, 1.0f, settings.Tnntn);
            }
            HumOil = DLL.oil_moisture(Tb.Value, Hrel.Value);
            HumIsol = DLL.isol_moisture(HumOil, hpt);

            Ktts_ssi.Value = DLL.calc_isol(Tb.Value, Kn.Value, (int)settings.IsolClass);
            Ktts_vt.Value = DLL.calc_vibration(Vb.Value, 100.0f, 100.0f, Kn.Value);
            Ktts_hum.Value = DLL.calc_humidity_oil(Tb.Value, HumOil, HumIsol, settings.Hmp, settings.Temin);
            Ktts_humw.Value = DLL.calc_humidity_isol();
            // Converts the dBm level to a 0..100 range: the starting -70 gives 0, and 0 dBm gives
            // 70 / 0.7 = 100.
            Ktts_pd.Value = DLL.calc_pd((float)((Pd.Value + 70)/0.7));
            // DEVICE_T10 uses the formula without the cooling coefficient. Any other
            // type uses the current Ktts_eso, which is only refreshed for DEVICE_T35 and is
            // otherwise 1.0 after SensReset.
            if (type == enDeviceType.DEVICE_T10)
            {
                Ktts_sum.Value = DLL.calc_final10(Ktts_ssi.Value, Ktts_hum.Value, Ktts_humw.Value, Ktts_pd.Value, Ktts_vt.Value);
            }
            else
            {
                Ktts_sum.Value = DLL.calc_final(Ktts_eso.Value, Ktts_ssi.Value, Ktts_hum.Value, Ktts_humw.Value, Ktts_pd.Value, Ktts_vt.Value);
            }
            // Called last so the archive reflects this step's coefficients.
            GetArchive();
        }
        /// <summary>
        /// Runs on every property change of the six sensors. When a Visible change leaves all six
        /// hidden, the sensor that raised it is shown again by writing its backing field rather
        /// than the Visible property.
        /// </summary>
        private void CheckVisible(object? sender, PropertyChangedEventArgs e)
        {
            if (sender != null)
            {
                if (e.PropertyName == "Visible")
                {
                    if (!Kn.Visible & !Tb.Visible & !Tenv.Visible & !Hrel.Visible & !Vb.Visible & !Pd.Visible)
                    {
                        Param? sen = sender as Param;
                        if (sen != null) sen._visible = true;
                        
                    }
                }
            }
        }

        /// <summary>
        /// Each Param is built from the static template of the same name in Sensors or Coeffs.
        /// </summary>
        public Param Kn { get; set; } = new(Sensors.Kn);
        public Param Tb { get; set; } = new(Sensors.Tb);
        public Param Tenv { get; set; } = new(Sensors.Tenv);
        public Param Hrel { get; set; } = new(Sensors.Hrel);
        public Param Vb { get; set; } = new(Sensors.Vb);
        public Param Pd { get; set; } = new(Sensors.Pd);

        public Param Ktts_sum { get; set; } = new(Coeffs.Ktts_sum);
        public Param Ktts_eso { get; set; } = new(Coeffs.Ktts_eso);
        public Param Ktts_ssi { get; set; } = new(Coeffs.Ktts_ssi);
        public Param Ktts_hum { get; set; } = new(Coeffs.Ktts_hum);
        public Param Ktts_humw { get; set; } = new(Coeffs.Ktts_humw);
        public Param Ktts_pd { get; set; } = new(Coeffs.Ktts_pd);
        public Param Ktts_vt { get; set; } = new(Coeffs.Ktts_vt);
        public Model(enDeviceType type)
        {
            
            this.type = type;
            // Only the six sensors are watched, so coefficient visibility is not constrained.
            Kn.PropertyChanged += CheckVisible;
            Tb.PropertyChanged += CheckVisible;
            Tenv.PropertyChanged += CheckVisible;
            Hrel.PropertyChanged += CheckVisible;
            Vb.PropertyChanged += CheckVisible;
            Pd.PropertyChanged += CheckVisible;

            var size = Marshal.SizeOf(typeof(ModelArchive));
            // Freed only by the finalizer, so the buffer stays allocated until the garbage
            // collector finalizes this Model.
            Ptr = Marshal.AllocHGlobal(size);
        }

        public void SensReset()
        {
            // Restores the template starting values, e.g. Tb 20 °C and Pd -70 dBm.
            Kn.Value = Sensors.Kn.Value;
            Tb.Value = Sensors.Tb.Value;
            Tenv.Value = Sensors.Tenv.Value;
            Hrel.Value = Sensors.Hrel.Value;
            Vb.Value = Sensors.Vb.Value;
            Pd.Value = Sensors.Pd.Value;

            // Coefficients restart at 1.0. For types other than DEVICE_T35 this is the Ktts_eso
            // that calc_final keeps receiving.
            Ktts_sum.Value = 1.0f;
            Ktts_eso.Value = 1.0f;
            Ktts_ssi.Value = 1.0f;
            Ktts_hum.Value = 1.0f;
            Ktts_humw.Value = 1.0f;
            Ktts_pd.Value = 1.0f;
            Ktts_vt.Value = 1.0f;
        }
        ~Model()
        {
            Marshal.FreeHGlobal(Ptr);
        }

        /// <summary>
        /// Null until the first GetArchive call; KttsWindow.UpdateData accepts that null.
        /// </summary>
        public ModelArchive? Archive { get; set; }
        public bool Initiated { get; set; } = false;

    }
}
