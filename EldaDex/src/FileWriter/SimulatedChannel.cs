/*
 * Adapts a simulated channel description and its sample list to the plotter's channel interface.
 * The constructor retypes skin-check channels to impedance unless isMaize is set. It then decides
 * visibility from the detector, which sees the channel after any retyping.
 */
using System.Collections.Generic;
using SolmeLix.Channels.Simulated;
using EldaDex.API.Channels;
using SolmeLix.Utils;
using Plotter.Model;

namespace EldaDex.FileWriter {
    public class SimulatedChannel : IPlotterChannel {
        private readonly ChannelSim _channelInfo;
        private readonly HiddenChannelDetector _hiddenChannelDetector = new HiddenChannelDetector();

        public int SensorType {
            get;
            set;
        } = 1;

        public SimulatedChannel(ChannelSim channelInfo, List<double> data, bool isMaize = false) {
            _channelInfo = channelInfo;
            Data = data;
            // The retype happens before the visibility check below, so ShouldBeHidden judges the
            // impedance type.
            if (_hiddenChannelDetector.IsSkinCheckChannel(channelInfo.Type, channelInfo.Frequency) && !isMaize)
                _channelInfo.Type = ChannelTypes.imp;
            DisplayChannel = !_hiddenChannelDetector.ShouldBeHidden(-1, channelInfo);
        }

        /// <summary>
        /// ChannelType, Name, SampleRate and Units are read from the channel info, and their
        /// setters throw NotImplementedException.
        /// </summary>
        public string ChannelType {
            get => _channelInfo.Type.ToString();
            set => throw new System.NotImplementedException();
        }

        public List<double> Data { get; }

        public string InternalName => _channelInfo.InternalName;

        public string Name {
            get => _channelInfo.Name;
            set => throw new System.NotImplementedException();
        }

        public double SampleRate {
            get => _channelInfo.Frequency;
            set => throw new System.NotImplementedException();
        }

        public string Units {
            get => _channelInfo.GetUnitName();
            set => throw new System.NotImplementedException();
        }

        /// <summary>
        /// YaxisRange and DisplayChannel are freely settable by the plotter, and SensorType
        /// defaults to 1.
        /// </summary>
        public double YaxisRange {
            get;
            set;
        }

        public bool DisplayChannel {
            get;
            set;
        }
    }
}
