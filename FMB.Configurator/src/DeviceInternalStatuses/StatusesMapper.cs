/*
 * Turns raw device statuses into a StatusesModel for display. Single-key WPF converters reformat
 * one status each, and multi-key converters combine several statuses into one new entry.
 * ConvertStatusValues is a lazy iterator, so the conversions run only when StatusesModel.Map
 * enumerates the sequence, inside GetStatuses' try block. Any exception there becomes a failed
 * Result instead of propagating.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using FMB.WpfCore.Converters.DeviceStatusConverters;
using FMB.WpfCore.InternalStatuses;
using Configurator.Shared.Functional;
using NLog;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class StatusesMapper
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each key should appear in at most one pair, because lookup takes the first pair that
        /// contains the key.
        /// </summary>
        private static readonly List<ValueConverterKeysPair> ValueConverters = new List<ValueConverterKeysPair>
        {
            new(new RtcTimeConverter(), 771u),
            new(new TimeConverter(), 772u, 258u),
            new(new ModuleStatusConverter(), 257u),
            new(new FixStatusConverter(), 256u),
            new(new ModemStatusConverter(), 512u),
            new(new SimStateConverter(), 513u),
            new(new GprsStatusConverter(), 516u),
            new(new SignalLevelConverter(), 515u),
            new(new RtcTimeConverter(), 542u, 543u),
            new(new StorageConverter(), 544u, 545u),
            new(new LatitudeConverter(), 265u),
            new(new LongitudeConverter(), 266u),
            new(new LvCanSwVersionConverter(), 553u),
            new(new StatusesFormatterToMv(), 773u),
            new(new StatusesFormatterToMv(), 774u)
        };

        /// <summary>
        /// Keys listed here but not in ValueConverters or DuplicateValues are not shown on their
        /// own; they appear only through the combined entry. For example, 775 and 776 show up only
        /// as the battery charge status.
        /// </summary>
        private static readonly List<MultiValueConverterKeysPair> MultiValueConverters = new List<MultiValueConverterKeysPair>
        {
            new(new StartTimeConverter(), 771u, 772u),
            new(new SdStorageConverter(), 777u, 778u, 779u),
            new(new BatteryChargeStatusConverter(), 775u, 776u),
            new(new TotalGpsConverter(), 260u),
            new(new TotalTrafficConverter(), 544u, 545u),
            new(new TotalUIntConverter(), 547u, 546u)
        };

        /// <summary>
        /// These keys feed a multi-value converter and are also passed through individually.
        /// </summary>
        private static readonly List<uint> DuplicateValues = new List<uint>
        {
            544u,
            545u,
            546u,
            547u
        };

        private readonly IEnumerable<KeyValuePair<uint, InternalStatus>> _internalStatuses;
        private readonly IEnumerable<InternalStatus> _ioItemStatuses;
        private readonly IEnumerable<InternalStatus> _obdLvcanStatuses;
        private readonly ICollection<SocketsModelBase> _sockets;

        public StatusesMapper(
            IEnumerable<KeyValuePair<uint, InternalStatus>> internalStatuses,
            IEnumerable<InternalStatus> ioItemStatuses,
            IEnumerable<InternalStatus> obdLvcanStatuses,
            ICollection<SocketsModelBase> sockets
        )
        {
            _internalStatuses = internalStatuses;
            _ioItemStatuses = ioItemStatuses;
            _obdLvcanStatuses = obdLvcanStatuses;
            _sockets = sockets;
        }

        public Result<StatusesModel> GetStatuses()
        {
            try
            {
                // The converted statuses come first, then the IO item and OBD/LV-CAN statuses are
                // appended unchanged. The sequence is evaluated inside Map, which keeps conversion
                // errors inside this try.
                return Result.Ok(StatusesModel.Map(ConvertStatusValues().Concat(_ioItemStatuses).Concat(_obdLvcanStatuses), _sockets));
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to map statuses");
                return Result.Fail<StatusesModel>(e.ToString());
            }
        }

        private IEnumerable<InternalStatus> ConvertStatusValues()
        {
            List<uint> valueConverterKeys = ValueConverters.SelectMany(x => x.Keys).ToList();
            List<uint> multiValueConverterKeys = MultiValueConverters.SelectMany(x => x.Keys).ToList();
            foreach (var internalStatusPair in _internalStatuses)
            {
                // The order of checks matters: a single-value converter wins over the duplicate
                // and multi-value rules. So 544 and 545 are emitted through StorageConverter,
                // while 546 and 547 fall through to the duplicate rule.
                if (valueConverterKeys.Contains(internalStatusPair.Key))
                {
                    var converter = ValueConverters.First(x => x.Keys.Contains(internalStatusPair.Key));
                    // Converters are called with null target type, parameter and culture. If the
                    // result is not an InternalStatus, the source status is dropped entirely.
                    if (converter.Converter.Convert(internalStatusPair.Value, null, null, null) is InternalStatus newInternalStatus)
                    {
                        // The new status takes the source's Name and Group, so it lands under the
                        // same heading in StatusesModule.
                        newInternalStatus.Name = internalStatusPair.Value.Name;
                        newInternalStatus.Group = internalStatusPair.Value.Group;
                        yield return newInternalStatus;
                    }

                    continue;
                }

                if (DuplicateValues.Contains(internalStatusPair.Key))
                {
                    yield return internalStatusPair.Value;
                    continue;
                }

                if (multiValueConverterKeys.Contains(internalStatusPair.Key))
                {
                    continue;
                }

                yield return internalStatusPair.Value;
            }

            foreach (var multiValueConverter in MultiValueConverters)
            {
                var values = new object[multiValueConverter.Keys.Length];

                for (var i = 0; i < multiValueConverter.Keys.Length; i++)
                {
                    // FirstOrDefault on a KeyValuePair yields a default pair for a missing key, so
                    // that slot in values is null and the converter has to handle it.
                    var keyValuePair = _internalStatuses.FirstOrDefault(x => x.Key == multiValueConverter.Keys[i]);
                    values[i] = keyValuePair.Value;
                }

                if (multiValueConverter.Converter.Convert(values, null, null, null) is InternalStatus newInternalStatus)
                {
                    // The combined entry takes the Group of its first key's status. For example,
                    // StartTimeConverter's output is grouped like key 771.
                    newInternalStatus.Group = ((InternalStatus)values[0]).Group;
                    yield return newInternalStatus;
                }
            }
        }
    }

    /// <summary>
    /// Binds one single-value converter to the status keys it formats; params lets a converter
    /// cover several keys, such as 542 and 543.
    /// </summary>
    public class ValueConverterKeysPair
    {
        public ValueConverterKeysPair(IValueConverter converter, params uint[] keys)
        {
            Keys = keys;
            Converter = converter;
        }

        public uint[] Keys { get; set; }

        public IValueConverter Converter { get; set; }
    }

    /// <summary>
    /// Binds one multi-value converter to its ordered input keys. The order of the keys sets the
    /// order of the values array the converter receives.
    /// </summary>
    public class MultiValueConverterKeysPair
    {
        public MultiValueConverterKeysPair(IMultiValueConverter converter, params uint[] keys)
        {
            Keys = keys;
            Converter = converter;
        }

        public uint[] Keys { get; set; }

        public IMultiValueConverter Converter { get; set; }
    }
}
