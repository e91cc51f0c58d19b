namespace Selvinex.IO
{
    using System;
    using Common;
    using Selvinex.Wrapping;

    /// <summary>
    /// Represents an Advantech DAQ device.
    /// </summary>
    internal partial class AdvantechSocket
    {
        internal DebugLogger logger;
        /// <summary>
        /// Module handles are zero until Initialize. ai and ao stay zero when the device has no
        /// such module, which GetAnalog and SetAnalog check.
        /// </summary>
        private IntPtr device, dio, ai, ao;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvantechSocket"/> class.
        /// </summary>
        /// <param name="index">
        /// The device index.
        /// </param>
        public AdvantechSocket(byte index)
        {
            // Only the index is recorded; the device is not opened until Initialize.
            this.logger = new DebugLogger(this);
            this.Index = index;
        }

        /// <summary>
        /// Gets the index of the device that belongs to this socket.
        /// </summary>
        public byte Index { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        public bool Active { get; private set; }

        /// <summary>
        /// Initializes the socket and prepares the device for IO.
        /// </summary>
        /// <param name="reset">If true, the device is reset internally.</param>
        public void Initialize(bool reset)
        {
            // Any failed step is rethrown as InitializeFailed, leaving Active false and
            // OnInitialize unraised.
            try
            {
                // With reset, the device is opened in the reset access mode and then reset before
                // any module handle is taken.
                if (reset)
                {
                    Biodaq.Assert(Biodaq.AdxDeviceOpen(this.Index, BiodaqAccessMode.WriteWithReset, out this.device));
                    Biodaq.Assert(Biodaq.AdxDeviceReset(this.device, 1));
                }
                else
                {
                    Biodaq.Assert(Biodaq.AdxDeviceOpen(this.Index, BiodaqAccessMode.Write, out this.device));
                }

                // Unlike the analog modules, the digital module has no not-supported fallback; its
                // result goes to Assert like every other step.
                Biodaq.Assert(Biodaq.AdxDeviceGetModuleHandle(this.device, 
                    BiodaqModuleType.Dio, 0, out this.dio));
                BiodaqReturnCode result = Biodaq.AdxDeviceGetModuleHandle(this.device, 
                    BiodaqModuleType.Ai, 0, out this.ai);
                // A device without analog inputs is accepted. Only this return code is tolerated;
                // every other result goes through Assert.
                if (result == BiodaqReturnCode.ErrorFunctionNotSupported)
                {
                    this.ai = IntPtr.Zero;
                }
                else
                {
                    Biodaq.Assert(result);
                    int max;
                    Biodaq.Assert(Biodaq.GetProperty(this.ai, BiodaqDeviceProperty.FeatureChannelNumberMax, out max));
                    // The array holds one entry per channel from 0 to max, so max = 15 gives 16
                    // entries, each set to 1.
                    var types = new int[max + 1];
                    for (int i = 0; i < types.Length; i++)
                    {
                        types[i] = 1;
                    }

                    // The setting is sent for all channels at once, with the array length as the
                    // count.
                    Biodaq.Assert(Biodaq.SetProperty(this.ai, BiodaqDeviceProperty.VrgTypeOfChannels, types.Length, types));
                }

                // Analog outputs follow the same rule: absence is allowed, and present output
                // channels get the same setting.
                if ((result = Biodaq.AdxDeviceGetModuleHandle(this.device, 
                    BiodaqModuleType.Ao, 0, out this.ao)) == BiodaqReturnCode.ErrorFunctionNotSupported)
                {
                    this.ao = IntPtr.Zero;
                }
                else
                {
                    Biodaq.Assert(result);
                    int max;
                    Biodaq.Assert(Biodaq.GetProperty(this.ao, BiodaqDeviceProperty.FeatureChannelNumberMax, out max));
                    var types = new int[max + 1];
                    for (int i = 0; i < types.Length; i++)
                    {
                        types[i] = 1;
                    }

                    Biodaq.Assert(Biodaq.SetProperty(this.ao, BiodaqDeviceProperty.VrgTypeOfChannels, types.Length, types));
                }
            }
            catch (Exception e)
            {
                throw new AdvantechSocketError(AdvantechSocketErrorCode.InitializeFailed, this, e);
            }

            // Reached only when every step succeeded, so listeners never see OnInitialize for a
            // partly opened device.
            this.Active = true;
            this.OnInitialize(new InitializeEvent(this));
        }

        #region Initialize

        /// <summary>
        /// Occurs when this object is initialized.
        /// </summary>
        public event Action<InitializeEvent> OnInitialize = delegate { };

        /// <summary>
        /// Holds information about a <see cref="AdvantechSocket.OnInitialize"/> event.
        /// </summary>
        public class InitializeEvent : TimeEvent
        {
            public InitializeEvent(AdvantechSocket sender) : base(sender)
            {
            }
        }

        /// <summary>
        /// Holds information about a <see cref="AdvantechSocket.OnGetAnalog"/> event.
        /// </summary>
        public partial class GetAnalogEvent : TimeEvent
        {
            public GetAnalogEvent(AdvantechSocket sender, uint index, double value) : base(sender)
            {
                this.Index = index;
                this.Value = value;
            }

            /// <summary>
            /// Gets the index of the port.
            /// </summary>
            public uint Index { get; private set; }

            /// <summary>
            /// Gets the value of the port.
            /// </summary>
            public double Value { get; private set; }

            /// <inheritdoc/>
            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), this.Index, this.Value);
            }
        }

        /// <summary>
        /// Only the device handle is closed. On failure, Active is left unchanged and
        /// OnDeinitialize is not raised.
        /// </summary>
        public void Deinitialize()
        {
            try
            {
                Biodaq.Assert(Biodaq.AdxDeviceClose(this.device));
            }
            catch (Exception e)
            {
                throw new AdvantechSocketError(AdvantechSocketErrorCode.DeinitializeFailed, this, e);
            }

            this.Active = false;
            this.OnDeinitialize(new DeinitializeEvent(this));
        }

        #endregion

        #region Deinitialize

        /// <summary>
        /// Occurs when this object is deinitialized.
        /// </summary>
        public event Action<DeinitializeEvent> OnDeinitialize = delegate { };

        /// <summary>
        /// Holds information about a <see cref="AdvantechSocket.OnDeinitialize"/> event.
        /// </summary>
        public class DeinitializeEvent : TimeEvent
        {
            public DeinitializeEvent(AdvantechSocket sender) : base(sender)
            {
            }
        }

        /// <summary>
        /// Holds information about a <see cref="AdvantechSocket.OnGetDigital"/> event.
        /// </summary>
        public partial class GetDigitalEvent : TimeEvent
        {
            public GetDigitalEvent(AdvantechSocket sender, byte[] data) : base(sender)
            {
                this.Data = data;
            }

            /// <summary>
            /// Gets the data of the ports.
            /// </summary>
            public byte[] Data { get; private set; }

            /// <inheritdoc/>
            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), BitConverter.ToString(this.Data));
            }
        }
        #endregion

        /// <summary>
        /// Sets the sequence of digital ports.
        /// </summary>
        /// <param name="data">The data to write.</param>
        /// <exception cref="AdvantechSocketError">
        /// If writing failed.
        /// </exception>
        public void SetDigital(byte[] data)
        {
            try
            {
                // Writes data.Length ports starting at port 0. A null array fails inside the try
                // and surfaces as SetDigitalFailed.
                Biodaq.Assert(Biodaq.AdxDoWritePorts(this.dio, 0, (uint)data.Length, data));
            }
            catch (Exception e)
            {
                throw new AdvantechSocketError(AdvantechSocketErrorCode.SetDigitalFailed, this, e);
            }

            // Raised only after a successful write; the event carries the caller's array, not a
            // copy.
            this.OnSetDigital(new SetDigitalEvent(this, data));
        }

        #region SetDigital

        /// <summary>
        /// Sets a single digital port.
        /// </summary>
        /// <param name="data">The data to write.</param>
        /// <exception cref="AdvantechSocketError">
        /// If writing failed.
        /// </exception>
        public void SetDigital(byte data)
        {
            // The single byte goes to port 0.
            this.SetDigital(new[] { data });
        }

        #endregion

        /// <summary>
        /// Occurs when setDigital is called.
        /// </summary>
        public event Action<SetDigitalEvent> OnSetDigital = delegate { };

        /// <summary>
        /// Holds information about a <see cref="AdvantechSocket.OnSetDigital"/> event.
        /// </summary>
        public partial class SetDigitalEvent : TimeEvent
        {
            public SetDigitalEvent(AdvantechSocket sender, byte[] data) : base(sender)
            {
                this.Data = data;
            }

            /// <summary>
            /// Gets the data that has been set.
            /// </summary>
            public byte[] Data { get; private set; }

            /// <inheritdoc/>
            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), BitConverter.ToString(this.Data));
            }
        }

        /// <summary>
        /// Reads digital ports.
        /// </summary>
        /// <param name="length">The length of data to read.</param>
        /// <returns>An array of port values.</returns>
        public byte[] GetDigital(byte length)
        {
            // length is a byte, so at most 255 ports are read per call, starting at port 0.
            var buffer = new byte[length];

            try
            {
                Biodaq.Assert(Biodaq.AdxDiReadPorts(this.dio, 0, length, buffer));
            }
            catch (Exception e)
            {
                throw new AdvantechSocketError(AdvantechSocketErrorCode.GetDigitalFailed, this, e);
            }

            // The same array is returned and handed to listeners, so a listener that changes it
            // changes the caller's result.
            this.OnGetDigital(new GetDigitalEvent(this, buffer));
            return buffer;
        }

        /// <summary>
        /// Occurs when getDigital is called.
        /// </summary>
        public event Action<GetDigitalEvent> OnGetDigital = delegate { };

        /// <summary>
        /// Sets an analog port.
        /// </summary>
        /// <param name="index">The port index.</param>
        /// <param name="value">The desired value.</param>
        /// <exception cref="AdvantechSocketError">
        /// If writing failed.
        /// </exception>
        public void SetAnalog(uint index, double value)
        {
            try
            {
                // A device without analog outputs fails here, reported as SetAnalogFailed with
                // NotSupportedException as the cause.
                if (this.ao == IntPtr.Zero)
                {
                    throw new NotSupportedException();
                }

                Biodaq.Assert(Biodaq.WriteAnalogPort(this.ao, index, value));
            }
            catch (Exception e)
            {
                throw new AdvantechSocketError(AdvantechSocketErrorCode.SetAnalogFailed, this, e);
            }

            this.OnSetAnalog(new SetAnalogEvent(this, index, value));
        }

        /// <summary>
        /// Occurs when setAnalog is called.
        /// </summary>
        public event Action<SetAnalogEvent> OnSetAnalog = delegate { };

        /// <summary>
        /// Holds information about a <see cref="AdvantechSocket.OnSetAnalog"/> event.
        /// </summary>
        public partial class SetAnalogEvent : TimeEvent
        {
            public SetAnalogEvent(AdvantechSocket sender, uint index, double value) : base(sender)
            {
                this.Index = index;
                this.Value = value;
            }

            /// <summary>
            /// Gets the index of the port.
            /// </summary>
            public uint Index { get; private set; }

            /// <summary>
            /// Gets the value of the port.
            /// </summary>
            public double Value { get; private set; }

            /// <inheritdoc/>
            public override string ToString()
            {
                return Strings.WordSequence(base.ToString(), this.Index, this.Value);
            }
        }

        /// <summary>
        /// Reads an analog port.
        /// </summary>
        /// <param name="index">The index of the port.</param>
        /// <returns>The current value.</returns>
        public double GetAnalog(uint index)
        {
            double value;

            try
            {
                // The same rule applies to analog inputs, reported as GetAnalogFailed.
                if (this.ai == IntPtr.Zero)
                {
                    throw new NotSupportedException();
                }

                Biodaq.Assert(Biodaq.ReadAnalogPort(this.ai, index, out value));
            }
            catch (Exception e)
            {
                throw new AdvantechSocketError(AdvantechSocketErrorCode.GetAnalogFailed, this, e);
            }

            this.OnGetAnalog(new GetAnalogEvent(this, index, value));
            return value;
        }

        /// <summary>
        /// Occurs when getAnalog is called.
        /// </summary>
        public event Action<GetAnalogEvent> OnGetAnalog = delegate { };

        /// <summary>
        /// Subscribes a listener to events of this object.
        /// </summary>
        /// <param name="listener">The listener to subscribe.</param>
        public virtual void Subscribe(IListener listener)
        {
            // Subscribing one listener twice delivers every event twice; each Unsubscribe call
            // removes one registration.
            this.OnInitialize += listener.OnEvent;
            this.OnDeinitialize += listener.OnEvent;
            this.OnSetDigital += listener.OnEvent;
            this.OnGetDigital += listener.OnEvent;
            this.OnSetAnalog += listener.OnEvent;
            this.OnGetAnalog += listener.OnEvent;
        }

        /// <summary>
        /// Unsubscribes a listener from events of this object.
        /// </summary>
        /// <param name="listener">The listener to unsubscribe.</param>
        public virtual void Unsubscribe(IListener listener)
        {
            this.OnInitialize -= listener.OnEvent;
            this.OnDeinitialize -= listener.OnEvent;
            this.OnSetDigital -= listener.OnEvent;
            this.OnGetDigital -= listener.OnEvent;
            this.OnSetAnalog -= listener.OnEvent;
            this.OnGetAnalog -= listener.OnEvent;
        }
    }
}
