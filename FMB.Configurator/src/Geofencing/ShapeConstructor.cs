using System;
using DevExpress.Map;
using DevExpress.Xpf.Map;
using Jalterex.MapControl;
using Jalterex.MapControl.MapControlWpf;
using Jalterex.MapControl.Shapes;

namespace FMB.Configurator.Geofencing
{
    /// <summary>
    /// Builds map shapes from a geozone's entered values; every shape it returns carries an "Id"
    /// attribute holding the geozone's Id.
    /// </summary>
    internal class ShapeConstructor
    {
        /// <summary>
        /// Coordinates and radius are doubles, so "zero" and "equals 5" are tested within this
        /// tolerance rather than with ==.
        /// </summary>
        private const double Epsilon = 1e-06;

        /// <summary>
        /// Creates a MapGeometry overlay using coordinates user populated
        /// </summary>
        /// <param name="geozone">The Geozone where shape data is populated</param>
        /// <returns>The MapGeometry overlay constructed from coordinates</returns>
        public MapShape CreateMapGeometry(Geozone geozone)
        {
            // Any shape type other than circle, square or polygon yields null, so callers must
            // handle a missing shape.
            switch ((ShapeType)geozone.ShapeType.GetModelValue())
            {
                case ShapeType.Circle:
                    return CreateEllipse(geozone);
                case ShapeType.Square:
                    return CreateRectangle(geozone);
                case ShapeType.Polygon:
                    return CreatePolygon(geozone);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates a MapGeometry overlay using coordinates user populated
        /// if shape from BusinessData is different to the one in Configurator's user's populated shape,
        /// recalculation from BusinessData is done
        /// </summary>
        /// <param name="geozone">The Geozone where shape data is populated</param>
        /// <param name="mapShape">The Geozone shape to compare to</param>
        /// <param name="version">Firmware version to check if supports operation</param>
        /// <returns>The MapGeometry overlay constructed</returns>
        public MapShape CreateMapGeometry(Geozone geozone, MapGeometryItem mapShape, int version)
        {
            // if circle type Geozone
            if ((ShapeType)geozone.ShapeType.GetModelValue() == ShapeType.Circle)
            {
                // if BusinessData has a rectangle as Geozone's shape, recalculation with approximation is done
                if (mapShape.MapShape is MapRectangle)
                {
                    // The stored rectangle is replaced by a circle that encloses it, centred on
                    // the rectangle with half its diagonal as radius.
                    return CreateEllipseFromRectangle(geozone);
                }

                // polygon shape is checked in new firmware versions, update done for older versions
                if (mapShape.MapShape is MapPolygon)
                {
                    // Only version 1 converts a stored polygon; any other version clears the
                    // polygon data and falls through to the plain build below.
                    if (version == 1)
                    {
                        // A radius of exactly 5 on a version 1 circle zone makes the values be
                        // read as rectangle corners rather than centre and radius.
                        if (Math.Abs(Convert.ToDouble(geozone.Radius.GetModelValue()) - 5) < Epsilon)
                        {
                            return CreateEllipseFromRectangle(geozone);
                        }

                        return CreateEllipse(geozone);
                    }
                    else
                    {
                        // Clearing the polygon before the fall-through means the circle is then
                        // built from centre and radius alone.
                        geozone.PolygonShape.ResetToDefault();
                    }
                }
            }
            // if rectangle type Geozone
            else if ((ShapeType)geozone.ShapeType.GetModelValue() == ShapeType.Square)
            {
                // if BusinessData has a circle as Geozone's shape
                if (mapShape.MapShape is MapEllipse)
                {
                    // The stored circle is replaced by the square inscribed in it.
                    return CreateRectangleFromEllipse(geozone); // recalculation with approximation is done
                }

                // polygon shape is checked in new firmware versions, update done for older versions
                if (mapShape.MapShape is MapPolygon)
                {
                    if (version == 1)
                    {
                        // Radius 5 here means the corner values are taken as they stand; any other
                        // radius treats X1/Y1 as a centre and converts.
                        if (Math.Abs(Convert.ToDouble(geozone.Radius.GetModelValue()) - 5) < Epsilon)
                        {
                            return CreateRectangle(geozone);
                        }

                        return CreateRectangleFromEllipse(geozone);
                    }
                    else
                    {
                        geozone.PolygonShape.ResetToDefault();
                    }
                }
            }

            // Reached when the stored shape already matches the zone type, or after the polygon
            // data was cleared.
            return CreateMapGeometry(geozone);
        }

        /// <summary>
        /// Creates a MapGeometry overlay using rectangle coordinate type user populated
        /// </summary>
        /// <param name="geozone">The Geozone where shape data is populated</param>
        /// <returns>The MapGeometry overlay constructed from rectangle coordinates</returns>
        private MapRectangle CreateRectangle(Geozone geozone)
        {
            var x1 = Convert.ToDouble(geozone.X1.GetModelValue());
            var y1 = Convert.ToDouble(geozone.Y1.GetModelValue());
            var x2 = Convert.ToDouble(geozone.X2.GetModelValue());
            var y2 = Convert.ToDouble(geozone.Y2.GetModelValue());

            // allow resetting default shape by having all fields empty or default
            if (Math.Abs(x1) < Epsilon &&
                Math.Abs(y1) < Epsilon &&
                Math.Abs(x2) < Epsilon &&
                Math.Abs(y2) < Epsilon)
            {
                // All four corners at zero mean the zone is unset, so no shape is drawn instead of
                // a rectangle at 0,0.
                return null;
            }

            // The factory takes latitude first, so Y is passed before X for each corner.
            var rectangle = MapItemsFactory.GetMapRectangle(y1, x1, y2, x2);

            rectangle.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id
            });

            return rectangle;
        }

        /// <summary>
        /// Creates a MapGeometry overlay using polygon coordinate type user populated
        /// </summary>
        /// <param name="geozone">The Geozone where shape data is populated</param>
        /// <returns>The MapGeometry overlay constructed from polygon coordinates</returns>
        private MapPolygon CreatePolygon(Geozone geozone)
        {
            // Points at 0,0 are skipped, so a polygon may have fewer points than the stored slots;
            // an all-zero list still yields a polygon with no points.
            var points = new CoordPointCollection();

            foreach (var item in geozone.PolygonShape.Coordinates)
            {
                // Allow to store different number of points
                var y = Convert.ToDouble(item.yCoordinate.GetModelValue());
                var x = Convert.ToDouble(item.xCoordinate.GetModelValue());

                if (Math.Abs(y) < Epsilon && Math.Abs(x) < Epsilon)
                {
                    continue;
                }

                // GeoPoint takes latitude (Y) first, then longitude (X).
                var p = new GeoPoint(y, x);
                points.Add(p);
            }

            var polygon = MapItemsFactory.GetMapPolygon(points);

            polygon.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id
            });

            return polygon;
        }

        /// <summary>
        /// Creates a MapGeometry overlay using rectangle coordinate type user populated
        /// </summary>
        /// <param name="geozone">The Geozone where shape data is populated</param>
        /// <returns>The MapGeometry overlay constructed from rectangle coordinates</returns>
        private MapRectangle CreateRectangleFromEllipse(Geozone geozone)
        {
            double x = Convert.ToDouble(geozone.X1.GetModelValue());
            double y = Convert.ToDouble(geozone.Y1.GetModelValue());

            // radius from Geozone is stored in meters, whereas in MapCoordinates km is used
            double radius = (Double)geozone.Radius.GetModelValue() / 1000;

            // The distance from the center to the inside of the perimeter is the same as from center to (0,S).
            // So we can construct a square from Geo Zone circle shape.
            var squareSide = Math.Sqrt(radius * radius * 2);

            // squareSide is the side of the square inscribed in the circle, r·√2; for 1000 m (1
            // km) that is about 1.414 km.
            var rectangle = MapItemsFactory.GetMapRectangle(y, x, squareSide);

            rectangle.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id
            });

            return rectangle;
        }

        /// <summary>
        /// Creates a MapGeometry overlay using ellipse coordinate type user populated
        /// </summary>
        /// <param name="geozone">The Geozone where shape data is populated</param>
        /// <returns>The MapGeometry overlay constructed from ellipse coordinates</returns>
        private MapEllipse CreateEllipse(Geozone geozone)
        {
            double x = Convert.ToDouble(geozone.X1.GetModelValue());
            double y = Convert.ToDouble(geozone.Y1.GetModelValue());

            // radius from Geozone is stored in meters, whereas in MapCoordinates km is used
            double radius = (Double)geozone.Radius.GetModelValue() / 1000;

            // allow resetting default shape by having all fields empty or default
            if (Math.Abs(x) < Epsilon &&
                Math.Abs(y) < Epsilon)
            {
                // The check covers only the centre, so a zone at 0,0 is treated as unset whatever
                // its radius.
                return null;
            }

            var ellipse = MapItemsFactory.GetMapEllipse(y, x, radius);

            ellipse.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id
            });

            return ellipse;
        }

        /// <summary>
        /// Creates a MapGeometry overlay using ellipse coordinate type user populated
        /// </summary>
        /// <param name="geozone">The Geozone where shape data is populated</param>
        /// <returns>The MapGeometry overlay constructed from ellipse coordinates</returns>
        private MapEllipse CreateEllipseFromRectangle(Geozone geozone)
        {
            var x1 = Convert.ToDouble(geozone.X1.GetModelValue());
            var y1 = Convert.ToDouble(geozone.Y1.GetModelValue());
            var x2 = Convert.ToDouble(geozone.X2.GetModelValue());
            var y2 = Convert.ToDouble(geozone.Y2.GetModelValue());

            // Midpoint of the corners; for X1=10 and X2=20 the centre X is 15.
            double centerX = x1 + (x2 - x1) / 2;
            double centerY = y1 + (y2 - y1) / 2;
            var rectangle = MapItemsFactory.GetMapRectangle(y1, x1, y2, x2);
            // Half the diagonal, so the circle passes through all four corners; for width 3 and
            // height 4 the radius is 2.5.
            double radius = Math.Sqrt(rectangle.Width * rectangle.Width + rectangle.Height * rectangle.Height) / 2;

            var ellipse = MapItemsFactory.GetMapEllipse(centerY, centerX, radius);

            ellipse.Attributes.Add(new MapItemAttribute
            {
                Name = "Id",
                Type = typeof(int),
                Value = geozone.Id
            });

            return ellipse;
        }
    }
}
