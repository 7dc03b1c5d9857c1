/*
 * Turns a device response into a list of open or closed network socket models. Map first copies
 * the values found in the response into a fixed table of socket status ids. It then reads each
 * socket's status, type, address, port and, for sockets 0 to 3, usage from that table and passes
 * them to a per-socket builder. A builder returns null for a socket that should be left out, and
 * Map keeps only the non-null results, in socket order. The table is an instance field that Map
 * updates in place, so a value from one call stays for later calls on the same instance when a
 * later response lacks that id.
 */
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;
using SerialPortWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    public class SocketsMapper : ISocketsMapper
    {
        /// <summary>
        /// Keyed by response id. Each socket's status, type, IP and port ids are consecutive, e.g.
        /// socket 1 uses 521 to 524, and the usage ids for sockets 0 to 3 are listed separately.
        /// Entries built here carry only a name and a group until a response fills them.
        /// </summary>
        private readonly Dictionary<uint, InternalStatus> _socketStatuses = new()
        {
            {517u, new InternalStatus(StaticLoc.Sock0Status, InternalStatusGroup.Sockets)},
            {518u, new InternalStatus(StaticLoc.Sock0Type, InternalStatusGroup.Sockets)},
            {519u, new InternalStatus(StaticLoc.Sock0IP, InternalStatusGroup.Sockets)},
            {520u, new InternalStatus(StaticLoc.Sock0Port, InternalStatusGroup.Sockets)},
            {548u, new InternalStatus(StaticLoc.Sock0UsageType, InternalStatusGroup.Sockets)},
            {521u, new InternalStatus(StaticLoc.Sock1Status, InternalStatusGroup.Sockets)},
            {522u, new InternalStatus(StaticLoc.Sock1Type, InternalStatusGroup.Sockets)},
            {523u, new InternalStatus(StaticLoc.Sock1IP, InternalStatusGroup.Sockets)},
            {524u, new InternalStatus(StaticLoc.Sock1Port, InternalStatusGroup.Sockets)},
            {549u, new InternalStatus(StaticLoc.Sock1UsageType, InternalStatusGroup.Sockets)},
            {525u, new InternalStatus(StaticLoc.Sock2Status, InternalStatusGroup.Sockets)},
            {526u, new InternalStatus(StaticLoc.Sock2Type, InternalStatusGroup.Sockets)},
            {527u, new InternalStatus(StaticLoc.Sock2IP, InternalStatusGroup.Sockets)},
            {528u, new InternalStatus(StaticLoc.Sock2Port, InternalStatusGroup.Sockets)},
            {529u, new InternalStatus(StaticLoc.Sock3Status, InternalStatusGroup.Sockets)},
            {530u, new InternalStatus(StaticLoc.Sock3Type, InternalStatusGroup.Sockets)},
            {531u, new InternalStatus(StaticLoc.Sock3IP, InternalStatusGroup.Sockets)},
            {532u, new InternalStatus(StaticLoc.Sock3Port, InternalStatusGroup.Sockets)},
            {533u, new InternalStatus(StaticLoc.Sock4Status, InternalStatusGroup.Sockets)},
            {534u, new InternalStatus(StaticLoc.Sock4Type, InternalStatusGroup.Sockets)},
            {535u, new InternalStatus(StaticLoc.Sock4IP, InternalStatusGroup.Sockets)},
            {536u, new InternalStatus(StaticLoc.Sock4Port, InternalStatusGroup.Sockets)},
            {537u, new InternalStatus(StaticLoc.Sock5Status, InternalStatusGroup.Sockets)},
            {538u, new InternalStatus(StaticLoc.Sock5Type, InternalStatusGroup.Sockets)},
            {539u, new InternalStatus(StaticLoc.Sock5IP, InternalStatusGroup.Sockets)},
            {540u, new InternalStatus(StaticLoc.Sock5Port, InternalStatusGroup.Sockets)},
            {554u, new InternalStatus(StaticLoc.Sock2UsageType, InternalStatusGroup.Sockets)},
            {555u, new InternalStatus(StaticLoc.Sock3UsageType, InternalStatusGroup.Sockets)},
        };

        public ICollection<SocketsModelBase> Map(IEnumerable<ResponseValue> response)
        {
            // The inner join matches table ids with response keys. A response key that is not in
            // the table is ignored, and a table id with no response entry keeps its earlier
            // status. Each matched value is cast to StatusData, so a value of any other type
            // throws.
            _socketStatuses.Join(response, x => x.Key, y => (uint)y.Key, (x, y) => new
                {
                    x.Key,
                    Status = new InternalStatus(x.Value.Name, ((StatusData)y.Value).ConvertedValue, x.Value.Group),
                })
                .ToList()
                .ForEach(x =>
                {
                    // These writes run only after ToList has finished the join; changing the
                    // dictionary while the join still enumerates it would throw. If the response
                    // repeats a key, the last entry wins.
                    _socketStatuses[x.Key] = x.Status;
                });

            var statuses = new List<SocketsModelBase>();

            // Sockets 0 and 1 have their own builders, sockets 2 and 3 share one, and sockets 4
            // and 5 have no usage id and are tagged with their socket number instead.
            var sock0 = MapSocket0(_socketStatuses[517u],
                _socketStatuses[518u],
                _socketStatuses[519u],
                _socketStatuses[520u],
                _socketStatuses[548u]);

            var sock1 = MapSocket1(_socketStatuses[521u],
                _socketStatuses[522u],
                _socketStatuses[523u],
                _socketStatuses[524u],
                _socketStatuses[549u]);

            var sock2 = MapSocket2_3(_socketStatuses[525u],
                _socketStatuses[526u],
                _socketStatuses[527u],
                _socketStatuses[528u],
                _socketStatuses[554u]);

            var sock3 = MapSocket2_3(_socketStatuses[529u],
                _socketStatuses[530u],
                _socketStatuses[531u],
                _socketStatuses[532u],
                _socketStatuses[555u]);

            var sock4 = MapSocket(_socketStatuses[533u],
                _socketStatuses[534u],
                _socketStatuses[535u],
                _socketStatuses[536u],
                SocketNumber.Four);

            var sock5 = MapSocket(_socketStatuses[537u],
                _socketStatuses[538u],
                _socketStatuses[539u],
                _socketStatuses[540u],
                SocketNumber.Five);

            // A null result leaves that socket out, so the list holds between zero and six
            // entries, in socket order.
            if (sock0 is not null)
            {
                statuses.Add(sock0);
            }

            if (sock1 is not null)
            {
                statuses.Add(sock1);
            }

            if (sock2 is not null)
            {
                statuses.Add(sock2);
            }

            if (sock3 is not null)
            {
                statuses.Add(sock3);
            }

            if (sock4 is not null)
            {
                statuses.Add(sock4);
            }

            if (sock5 is not null)
            {
                statuses.Add(sock5);
            }

            return statuses;
        }

        public string ParseIp(InternalStatus ip)
        {
            if (ip.Value is not null && uint.TryParse(ip.Value.ToString(), out uint result))
            {
                return new IPAddress(result).ToString();
            }

            return null;
        }

        /// <summary>
        /// Builder for sockets 4 and 5: returns null when the status is missing or reads as closed,
        /// and otherwise returns an open model without usage that carries the socket number.
        /// </summary>
        private SocketsModelBase MapSocket(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, SocketNumber number)
        {
            if (status.Value is null || IsStatusClosed(status))
            {
                return null;
            }

            string address = ParseIp(ip);
            NetworkType? networkType = ParseNetworkType(type);
            // The port text is passed through unparsed.
            string badPort = ParsePort(port);

            return new SocketsModelWithoutUsage(address, networkType, badPort, Status.Open, number);
        }

        /// <summary>
        /// Same checks as the overload above, but the result records the boxed usage enum instead
        /// of a socket number.
        /// </summary>
        private SocketsModelBase MapSocket(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, Enum usage)
        {
            if (status.Value is null || IsStatusClosed(status))
            {
                return null;
            }

            string address = ParseIp(ip);
            NetworkType? networkType = ParseNetworkType(type);
            string badPort = ParsePort(port);

            return new SocketsModelWithUsage(address, networkType, badPort, Status.Open, usage);
        }

        /// <summary>
        /// Null-conditional at each step, so a null status or a null value gives null instead of
        /// throwing.
        /// </summary>
        private static string ParsePort(InternalStatus port) => port?.Value?.ToString();

        /// <summary>
        /// Enum.TryParse accepts member names and numeric text; numeric text parses even when it
        /// matches no named member, e.g. "7" gives (NetworkType)7.
        /// </summary>
        private static NetworkType? ParseNetworkType(InternalStatus type)
        {
            if (type.Value is not null && Enum.TryParse(type.Value.ToString(), out NetworkType result))
                return result;

            return null;
        }

        /// <summary>
        /// Usage is parsed before the status is checked. If usage doesn't parse, the open socket is
        /// mapped without usage and tagged SocketNumber.Zero. A closed socket 1 returns null.
        /// </summary>
        private SocketsModelBase MapSocket1(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usage)
        {
            Sock1Usage? sock1Usage = null;

            if (usage.Value is not null && Enum.TryParse(usage.Value.ToString(), out Sock1Usage result))
            {
                sock1Usage = result;
            }

            if (status.Value is null)
            {
                return null;
            }

            if (!IsStatusClosed(status))
            {
                // The cast to Enum sends the call to the overload that records usage.
                return sock1Usage.HasValue ? MapSocket(status, type, ip, port, (Enum)sock1Usage) : MapSocket(status, type, ip, port, SocketNumber.Zero);
            }

            return null;
        }

        /// <summary>
        /// Works like the socket 1 builder except when the socket is closed.
        /// </summary>
        private SocketsModelBase MapSocket0(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usage)
        {
            Sock0Usage? sock0Usage = null;

            if (usage.Value is not null && Enum.TryParse(usage.Value.ToString(), out Sock0Usage result))
            {
                sock0Usage = result;
            }

            if (status.Value is null)
            {
                return null;
            }

            if (!IsStatusClosed(status))
            {
                return sock0Usage.HasValue ? MapSocket(status, type, ip, port, (Enum)sock0Usage) : MapSocket(status, type, ip, port, SocketNumber.Zero);
            }

            // A closed socket 0 is still returned, as a closed model with no address, type or
            // port, carrying its usage if one parsed.
            return sock0Usage.HasValue
                ? new SocketsModelWithUsage(null, null, null, Status.Closed, sock0Usage)
                : new SocketsModelWithoutUsage(null, null, null, Status.Closed, SocketNumber.Zero);
        }

        /// <summary>
        /// Sockets 2 and 3 need a parsed usage other than Disabled; without one they are dropped
        /// whatever their status. A closed socket with a valid usage is kept as a closed model.
        /// </summary>
        private SocketsModelBase MapSocket2_3(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usage)
        {
            Sock23Usage? sock2Usage = null;
            if (usage.Value is not null && Enum.TryParse(usage.Value.ToString(), out Sock23Usage result))
            {
                sock2Usage = result;
            }

            if (status.Value is null)
            {
                return null;
            }

            if (!sock2Usage.HasValue)
            {
                return null;
            }

            if (sock2Usage is Sock23Usage.Disabled)
            {
                return null;
            }

            if (!IsStatusClosed(status))
            {
                return MapSocket(status, type, ip, port, (Enum)sock2Usage);
            }

            return new SocketsModelWithUsage(null, null, null, Status.Closed, sock2Usage);
        }

        private static bool IsStatusClosed(InternalStatus status)
        {
            Enum.TryParse(status.Value.ToString(), out Status @enum);
            return @enum == Status.Closed;
        }
    }
}
