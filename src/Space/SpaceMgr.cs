/*
 * Builds a level from an XML map file. LoadMap reads the map name and size and creates a border,
 * reads the player start, then creates dust, three star layers and galaxies, taking counts from
 * the file or from defaults. The player start is read before dust and stars are created because
 * both are given it. The constructor registers the instance in ComObj.spaceMgr, and LoadMap logs
 * through ComObj.debugger, so the debugger and device must already exist.
 */
using System;
using Common;
using IrrlichtNETCP;
using System.Xml;
namespace Space
{
    /// <summary>
    /// Klassenmodel für die Raum - Klasse.
    /// Hier wird der Raum für das Spiel definiert.
    /// Hier kommen auch die Sternpunkte und der Planeten hin.
    /// </summary>
    class SpaceMgr
    {
        private String mapName;
        private Dimension2D mapSize;
        private Vector3D mapPlayerStart = new Vector3D(0,0,0);

        public SpaceMgr()
        {
            Common.ComObj.spaceMgr = this;
        }
        
        /// <summary>
        /// The root element must have name, width and height attributes with the sizes as integer
        /// text; otherwise the attribute lookup or Convert.ToInt32 throws.
        /// </summary>
        public void LoadMap(String mapPath)
        {
           
            // Screen width divided by height, for example 800 / 600 ≈ 1.333.
            float aspectRatio = (float)Common.ComObj.device.VideoDriver.ScreenSize.Width / (float)Common.ComObj.device.VideoDriver.ScreenSize.Height;

            // read map 
            
            XmlDocument doc = new XmlDocument();
            doc.Load(mapPath);
            
            Common.ComObj.debugger.PrintDebugMsg("Map: Map (" + mapPath + ") successfully loaded", 2);
            
            if (doc.DocumentElement != null)
            {
                XmlElement xmlMapRoot = doc.DocumentElement;

                // set map name 
                
                mapName = xmlMapRoot.Attributes["name"].InnerText;
                Common.ComObj.debugger.PrintDebugMsg("Map: Name is " + mapName, 2);
                
                // reads map size and generate border
                
                mapSize.Width = Convert.ToInt32(xmlMapRoot.Attributes["width"].InnerText);
                mapSize.Height = Convert.ToInt32(xmlMapRoot.Attributes["height"].InnerText);
                
                // Even sizes are raised to the next odd number before the border is made: 100
                // becomes 101, while 101 stays.
                if (mapSize.Width % 2 == 0) mapSize.Width += 1;
                if (mapSize.Height % 2 == 0) mapSize.Height += 1;
                
                Space.BorderMgr borderMgr = new BorderMgr(mapSize);

                Common.ComObj.debugger.PrintDebugMsg("Map: Size=" + mapSize.Width.ToString() + "x" + mapSize.Height.ToString(), 2);

                // setup player stuff          

                xmlMapRoot = xmlMapRoot["player"];
                // Without a player or position element, the start keeps its previous value, which
                // is (0,0,0) on a new instance.
                if (xmlMapRoot != null)
                {
                    xmlMapRoot = xmlMapRoot["position"];
                    if (xmlMapRoot != null)
                    {
                        mapPlayerStart.X = Convert.ToInt32(xmlMapRoot.Attributes["x"].InnerText);
                        // Scales the whole vector, but Y and Z are overwritten next, so only X
                        // keeps the factor: x = 30 on an 800x600 screen becomes 40.
                        mapPlayerStart *= aspectRatio;

                        mapPlayerStart.Y = Convert.ToInt32(xmlMapRoot.Attributes["y"].InnerText);
                        mapPlayerStart.Z = 0;
                        Common.ComObj.debugger.PrintDebugMsg("Map: Player startup position is set to " + mapPlayerStart.X.ToString() + "," + mapPlayerStart.Y.ToString() + "," + mapPlayerStart.Z.ToString(), 2);
                    }
                    else
                    {
                        Common.ComObj.debugger.PrintDebugMsg("Map: No startup position found. Now using standard", 2);
                    }
                }
                else
                {
                    Common.ComObj.debugger.PrintDebugMsg("Map: No player infos found. Now using standard", 2);
                }

                // initiate dust

                DustMgr dust = new DustMgr(150, 80, mapPlayerStart);
                    
                // setup star layers

                xmlMapRoot = doc.DocumentElement;
                xmlMapRoot = xmlMapRoot["layers"];

                if (xmlMapRoot != null)
                {

                    XmlNode xmlLayers = xmlMapRoot.FirstChild;

                    // A layers element must carry a borderbuffer attribute.
                    int intBorderBuffer = Convert.ToInt32(xmlMapRoot.Attributes["borderbuffer"].InnerText);
                    int[] intMaxStars = new int[3]; // layer count set to 3, but is adjustable

                    if (xmlLayers != null)
                    {

                        // Walks the child nodes once per child; a child with a maxstars element
                        // must have an index attribute from 0 to 2, which selects the layer it
                        // sets.
                        for (int i = 0; i <= xmlMapRoot.ChildNodes.Count - 1; i++)
                        {

                            XmlNode curNode = xmlLayers["maxstars"];
                            if (curNode != null)
                            {
                                intMaxStars[Convert.ToInt32(xmlLayers.Attributes["index"].InnerText)] = Convert.ToInt32(curNode.InnerText);
                            }

                            xmlLayers = xmlLayers.NextSibling;

                        }
                    }

                    int intsetdefault = 10;

                    // set layer stars to default

                    for (int i = 0; i <= 2; i++)
                    {
                        // Layers left at 0, whether missing or given as 0, get 10, 20 and 30 stars
                        // for indexes 0, 1 and 2.
                        if (intMaxStars[i] == 0)
                        {
                            intMaxStars[i] = intsetdefault * (i + 1);
                            Common.ComObj.debugger.PrintDebugMsg("Map: No 'maxstars' found for layer " + i.ToString() + ". Now using standard (" + intMaxStars[i].ToString() + ")", 2);
                        }
                    }

                    StarMgr star = new StarMgr(intMaxStars[0], intMaxStars[1], intMaxStars[2], intBorderBuffer, mapPlayerStart);

                }
                else
                {
                    Common.ComObj.debugger.PrintDebugMsg("Map: No layer infos found. Now using standard (10,20,30)", 2);
                    // Without a layers element, the star counts are 10, 20 and 30 and the border
                    // buffer is 100.
                    StarMgr star = new StarMgr(10, 20, 30, 100, mapPlayerStart);
                }

                // setup galaxies

                xmlMapRoot = doc.DocumentElement;
                xmlMapRoot = xmlMapRoot["galaxies"];

                if (xmlMapRoot != null)
                {
                    XmlNode xmlGalaxies = xmlMapRoot.FirstChild;

                    String galaxyPath = null;
                    Vector3D galaxyPos = new Vector3D(0.0f, 0.0f, 0.0f);

                    bool badConfigData = false;

                    // Sized by the child count, which includes galaxies that are skipped later.
                    GalaxyMgr galaxyMgr = new GalaxyMgr(xmlMapRoot.ChildNodes.Count);

                    for (int i = 0; i <= xmlMapRoot.ChildNodes.Count - 1; i++)
                    {
                        // Every galaxy child needs width and height attributes, even one that is
                        // then skipped for a missing tag.
                        Dimension2Df galaxySize = new Dimension2Df(Convert.ToInt32(xmlGalaxies.Attributes["width"].InnerText), Convert.ToInt32(xmlGalaxies.Attributes["height"].InnerText));

                        // path

                        XmlNode curNode = xmlGalaxies["path"];
                        if (curNode != null)
                        {
                            galaxyPath = curNode.InnerText;
                        }
                        else
                        {
                            badConfigData = true;
                        }

                        // position

                        curNode = xmlGalaxies["position"];
                        if (curNode != null)
                        {
                            galaxyPos = new Vector3D(Convert.ToInt32(curNode.Attributes["x"].InnerText), Convert.ToInt32(curNode.Attributes["y"].InnerText), Convert.ToInt32(curNode.Attributes["z"].InnerText));
                        }
                        else
                        {
                            badConfigData = true;
                        }


                        // A galaxy missing its path or position is logged and skipped; the flag is
                        // reset at the end of the pass, so the next galaxy is judged on its own.
                        if (!badConfigData)
                        {
                            galaxyMgr.AddGalaxy(galaxySize, galaxyPath, galaxyPos);
                        }
                        else
                        {
                            ComObj.debugger.PrintDebugMsg("Map: Galaxy " + i.ToString() + " was not created. Missing tag(s)", 2);
                        }

                        xmlGalaxies = xmlGalaxies.NextSibling;
                        badConfigData = false;
                    }

                }
                else
                {
                    ComObj.debugger.PrintDebugMsg("Map: No galaxy infos found", 2);
                }

            }
            else
            {
                // Logged at level 1, so it shows at a lower debug level than the other map
                // messages.
                ComObj.debugger.PrintDebugMsg("Map: The map contains bad syntax", 1);
            }
        }

        /// <summary>
        /// Holds the start read by the last LoadMap, with X scaled by the aspect ratio; it is
        /// (0,0,0) before any map is loaded or when none is given.
        /// </summary>
        public Vector3D MapPlayerStart
        {
            get
            {
                return mapPlayerStart;
            }
        }
    }
}
