using System;
using System.IO;
using System.Collections;
using System.Globalization;
using BendLibrary.Config;
using BendLibrary.IO;
using BendLibrary.Exceptions;
using BendLibrary.Helpers;

namespace BendLibrary.Data
{
    /// <summary>
    /// Keeps three flat lists: allGeometries, allCharges and allSamples. A geometry owns the
    /// charges at the 1-based inclusive positions INDCH1..INDCH2 in allCharges, and a charge owns
    /// the samples INDPR1..INDPR2 in allSamples; 0 in either bound means none. So each parent's
    /// children must form one contiguous run, in parent order. The per-parent lists and back
    /// pointers are derived from these bounds by arrangeInternalReferences, which must run after
    /// every change to a flat list. ngeo, ncha and npro are written to the file header as record
    /// counts.
    /// </summary>
    public class DataBase
    {
        /// <summary>
        /// Struktur DATABASE
        /// </summary>
        public int ngeo;
        public int ncha;
        public int npro;
        public int maxwi;
        public int maxwp;
        public ArrayList allGeometries;
        public ArrayList allCharges;
        public ArrayList allSamples;

        /// <summary>
        /// Anzahl an Geometrien, welche in der Datenbank eingetragen sind
        /// </summary>
        public int numberOfGeometries
        {
            get { return allGeometries.Count; }
        }

        // Zum Zählen von Zeilen beim Einlesen der Datenbank
        public int parseCounter = 0;

        private bool blockArrange = false;

        /// <summary>
        /// Konstruktoren
        /// Erzeugt eine leere Datenbank
        /// </summary>
        public DataBase()
        {
            allGeometries = new ArrayList();
            allCharges = new ArrayList();
            allSamples = new ArrayList();
            ngeo = 0;
            ncha = 0;
            npro = 0;
            maxwi = 0;
            maxwp = 0;
        }

        /// <summary>
        /// Erzeugt eine Datenbank mit den Daten aus einem Datenbankfile
        /// </summary>
        /// <param name="sr"></param>
        public DataBase(StreamReader sr)
        {
            // The lists are created by loadDataBase, and a ParseFileException from it propagates
            // out of this constructor.
            loadDataBase(sr);
        }

        /// <summary>
        /// Gibt ein Array der Probenbezeichnungen zurück, welche in der Datenbank gespeichert sind
        /// Ist die Datenbank leer, so wird null zurück gegeben.
        /// </summary>
        public object[] getGeometryNames()
        {
            if (allGeometries.Capacity > 0)
            {
                object[] returnValue = new object[allGeometries.Count];
                int count = 0;
                foreach (PipeGeometry pg in allGeometries)
                {
                    returnValue[count] = String.Copy(pg.GEOSPEZ);
                    count++;
                }

                return returnValue;
            }
            return null;
        }

        /// <summary>
        /// Gibt ein Array der Rohrbezeichnungen zurück, welche in der Datenbank gespeichert sind
        /// Ist die Datenbank leer, so wird null zurück gegeben.
        /// </summary>
        public object[] getGeometryShortNames()
        {
            if (allGeometries.Capacity > 0)
            {
                ArrayList liste = new ArrayList();
                foreach (PipeGeometry pg in allGeometries)
                {
                    // Every GEOSPEZ must have at least 10 characters, or Substring throws. The
                    // first 10 are the padded name; each name is kept once, in first-seen order.
                    if (!liste.Contains(pg.GEOSPEZ.Substring(0, 10)))
                    {
                        liste.Add(pg.GEOSPEZ.Substring(0, 10));
                    }
                }
                object[] returnValue = new object[liste.Count];
                for (int i = 0; i < returnValue.Length; i++)
                {
                    returnValue[i] = liste[i];
                }
                return returnValue;
            }
            return null;
        }

        /// <summary>
        /// Gibt ein Array der Radien zurück, welche in der Datenbank gespeichert sind
        /// Ist die Datenbank leer, so wird null zurück gegeben.
        /// </summary>
        public object[] getRADII(string geometryShortName)
        {
            if (allGeometries.Capacity > 0)
            {
                ArrayList liste = new ArrayList();
                foreach (PipeGeometry pg in allGeometries)
                {
                    if (geometryShortName == pg.GEOSPEZ.Substring(0, 10))
                    {
                        // Formatted with the current culture, unlike the file fields, which use
                        // Constants.english.
                        liste.Add(pg.RADI.ToString());
                    }
                }
                if (liste.Count > 0)
                {
                    object[] returnValue = new object[liste.Count];
                    for (int i = 0; i < returnValue.Length; i++)
                    {
                        returnValue[i] = liste[i];
                    }
                    return returnValue;
                }
                else
                    return null;
            }
            return null;
        }
         

        /// <summary>
        /// Gibt ein Array der Chargennamen zurück, welche zu der als Parameter übergebenen Geometrie gespeichert sind.
        /// Ist die geometryName nicht in der Datenbank vorhanden, so wird null zurückgegeben.
        /// </summary>
        public object[] getChargeNames(string geometryName)
        {
            foreach (PipeGeometry pg in allGeometries)
            {
                // Compares the whole GEOSPEZ, name and radius text together, and the first
                // matching geometry decides the result.
                if (geometryName == pg.GEOSPEZ)
                {
                    if (pg.charges.Capacity > 0)
                    {
                        object[] returnValue = new object[pg.charges.Count];
                        int count = 0;
                        foreach (PipeCharge pc in pg.charges)
                        {
                            returnValue[count] = String.Copy(pc.CHSPEZ);
                            count++;
                        }
                        return returnValue;
                    }
                    else
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Gibt ein Array der Chargennamen zurück, welche zu der als Parameter übergebenen Rohrbezeichnung und dem Radius 
        /// gespeichert sind. Ist die geometryName nicht in der Datenbank vorhanden, so wird null zurückgegeben.
        /// </summary>
        public object[] getChargeNames(string geometryShortName, double radius)
        {
            foreach (PipeGeometry pg in allGeometries)
            {
                // RADI is compared with exact double equality, and the first geometry matching
                // both name and radius decides the result.
                if (geometryShortName == pg.GEOSPEZ.Substring(0, 10) && radius == pg.RADI)
                {
                    if (pg.charges.Capacity > 0)
                    {
                        object[] returnValue = new object[pg.charges.Count];
                        int count = 0;
                        foreach (PipeCharge pc in pg.charges)
                        {
                            returnValue[count] = String.Copy(pc.CHSPEZ);
                            count++;
                        }
                        return returnValue;
                    }
                    else
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Gibt ein Array der Winkel aus einer Geometrie zurück, wenn die Geometrie in der Datenbank 
        /// anhand der Geometriebezeichnung gefunden werden kann. Ist dies nicht der Fall, so wird null zurück geliefert.
        /// </summary>
        public ArrayList getAngles(int geoIndex)
        {
            if (geoIndex < 0)
                return null;

            if (geoIndex >= allGeometries.Count)
                return null;

            ArrayList liste = new ArrayList();
            // The angles are copied, so changing the returned list does not touch PHI.
            foreach (double a in ((PipeGeometry)allGeometries[geoIndex]).PHI)
            {
                liste.Add(a);
            }
            return liste;
        }

        /// <summary>
        /// Löscht ein Element der DataBase anhand der Geometriebezeichnung
        /// </summary>
        public bool deleteGeometry(string geoName, double radius)
        {
            int geoIndex = findGeometry(geoName, radius);
            if (geoIndex != -1)       // dann gefunden
            {
                return deleteGeometry(geoIndex);
            }
            return false;
        }

        /// <summary>
        /// Löscht ein Element der DataBase anhand des geoIndex
        /// </summary>
        public bool deleteGeometry(int geoIndex)
        {
            if (geoIndex > allGeometries.Count - 1)
                return false;
            if (geoIndex < 0)
                return false;
            PipeGeometry pg = (PipeGeometry)allGeometries[geoIndex];


            // ngeo drops before the charges go, and each charge removal then lowers ncha and npro.
            ngeo--;
            // charts löschen
            for (int i = pg.charges.Count - 1; i >= 0; i--)
            {
                // Charges are removed last to first so the indices still to visit stay valid after
                // each removal.
                deleteCharge(geoIndex, i);
            }
            // The geometry is removed only after its charges, because their deletion still reads
            // it at geoIndex.
            allGeometries.RemoveAt(geoIndex);
            arrangeInternalReferences();
            return true;
        }

        /// <summary>
        /// Gibt den Index mit dem angegebenen Geometrienamen zurück
        /// (-1 wenn nicht gefunden)
        /// </summary>
        public int findGeometry(string geometryName, double radius)
        {
            // Namen richtig anpassen
            if (geometryName.Length < 1 || geometryName.Length > 10)
                return -1;
            // Names must be 1 to 10 characters; anything else gives -1. The name is padded with
            // spaces to 10 to match the first 10 characters of GEOSPEZ, and the radius is parsed
            // from the text after them, not taken from RADI. Example: "ABC" with 12.5 matches
            // GEOSPEZ "ABC       12.5".
            bool brGefunden = false;
            bool radiusGleich = false;
            string geometryNameTemp = String.Copy(geometryName);
            while (geometryNameTemp.Length < 10)
                geometryNameTemp += " ";
            object[] geometryNames = getGeometryNames();
            if (geometryNames != null)
            {
                string name;
                double neuerRadius=0;
                for (int i = 0; i < geometryNames.Length; i++)
                {
                    name = (string)geometryNames[i];
                    if (name.Length > 10 && geometryNameTemp == name.Substring(0,10))
                    {
                        brGefunden = true;
                    }
                    // NumberStyles.Float accepts the spaces around the radius text. Text that is
                    // not a number throws FormatException.
                    if (name.Length>10)
                        neuerRadius = Double.Parse(name.Substring(10), NumberStyles.Float,
                            Constants.english);
                    if (neuerRadius == radius)
                    {
                        radiusGleich = true;
                    }
                    if (radiusGleich)
                    {
                        // The first geometry matching both name and radius wins.
                        if (brGefunden)
                            return i;
                    }
                    brGefunden = false;
                    radiusGleich = false;
                }
            }
            return -1;
        }

        /// <summary>
        /// Löscht ein Element der DataBase anhand der Chargenbezeichnung
        /// </summary>
        public bool deleteCharge(string geoName, double radius, string chargeName)
        {
            int geoIndex = findGeometry(geoName, radius);
            if (geoIndex != -1)     // dann die Geometrie gefunden
            {
                int chaIndex = findCharge(geoName, radius, chargeName);
                if (chaIndex != -1) // dann die Charge gefunden
                {
                    return deleteCharge(geoName, radius, chaIndex);
                }
            }
            return false;
        }

        /// <summary>
        /// Löscht ein Element der DataBase anhand des Indexes
        /// </summary>
        public bool deleteCharge(string geoName, double radius, int index)
        {
            int geoIndex = findGeometry(geoName, radius);
            if (geoIndex != -1)     // dann die Geometrie gefunden
            {
                return deleteCharge(geoIndex, index);
            }
            return false;
        }

        /// <summary>
        /// Löscht ein Element der DataBase anhand der Indexnummern
        /// </summary>
        public bool deleteCharge(int geoIndex, int chaIndex)
        {
            if (geoIndex > allGeometries.Count - 1)
                return false;
            if (geoIndex < 0)
                return false;
            PipeGeometry pg = (PipeGeometry)allGeometries[geoIndex];
            if (chaIndex > pg.charges.Count - 1)
                return false;
            if (chaIndex < 0)
                return false;
            PipeCharge pc = (PipeCharge)pg.charges[chaIndex];

            // ncha drops first, and each sample removal below lowers npro.
            ncha--;
            // samples löschen
            for (int i = pc.samples.Count - 1; i >= 0; i--)
            {
                // Samples are removed last to first so the remaining indices stay valid.
                deleteSample(geoIndex, chaIndex, i);
            }
            // charges is a view from ArrayList.GetRange, so removing from it also removes the
            // charge from allCharges.
            pg.charges.RemoveAt(chaIndex);
            // ind is the 1-based position the removed charge had in allCharges.
            double ind = pg.INDCH1 + chaIndex;
            foreach (PipeGeometry p in allGeometries)
            {
                // If a bound equals ind and the geometry held only this charge, it gets 0 and 0
                // (none). Otherwise its end moves back by one, since the next charge slides into
                // ind. Bounds above ind also move back by one. Example: A 1..3 and B 4..5;
                // removing A's second charge (ind 2) makes A 1..2 and B 3..4.
                if (p.INDCH1 == ind || p.INDCH2 == ind)
                {
                    if (p.INDCH1 == ind && p.INDCH2 == ind)
                    {
                        p.INDCH1 = p.INDCH2 = 0;
                    }
                    else
                    {
                        p.INDCH2--;
                    }
                }
                else
                {
                    if (p.INDCH2 > ind)
                    {
                        p.INDCH2--;
                    }
                    if (p.INDCH1 > ind)
                    {
                        p.INDCH1--;
                    }
                }
            }
            // Rebuilds the views that the removal from allCharges made stale.
            arrangeInternalReferences();
            return true;
        }


        /// <summary>
        /// Gibt den Index zu der angegebenen Charge zurück
        /// (-1 wenn nicht gefunden)
        /// </summary>
        public int findCharge(string geoName, double radius, string chargeName)
        {
            int geoIndex = findGeometry(geoName, radius);
            if (geoIndex != -1)
            {
                return findCharge(geoIndex, chargeName);
            }
            return -1;
        }

        public int findCharge(int indexGeom, string chargeName)
        {
            if (indexGeom > allGeometries.Count - 1)
                return -1;
            if (indexGeom < 0)
                return -1;
            PipeGeometry pg = (PipeGeometry)allGeometries[indexGeom];
            // Charge names are stored padded to 20 characters, so the search key is padded the
            // same way.
            string chargeNameTemp = String.Copy(chargeName);
            while (chargeNameTemp.Length < 20)
                chargeNameTemp += " ";
            ArrayList chargenListe = pg.charges;
            for (int i = 0; i < chargenListe.Count; i++)
            {
                if (((PipeCharge)chargenListe[i]).CHSPEZ == chargeNameTemp)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Kopiert die Probe an der angegebenen Stelle und gibt sie als Objekt des Typs PipeSample zurück.
        /// Ist keine solche Probe vorhanden so wird null geliefert.
        /// </summary>
        public PipeSample getSampleCopy(int geoIndex, int chaIndex, int samIndex)
        {
            if (geoIndex < 0)
                return null;
            if (geoIndex >= allGeometries.Count)
                return null;
            if (chaIndex < 0)
                return null;
            if (chaIndex >= ((PipeGeometry)allGeometries[geoIndex]).charges.Count)
                return null;
            if (samIndex < 0)
                return null;
            if (samIndex >= ((PipeCharge)((PipeGeometry)allGeometries[geoIndex]).charges[chaIndex]).samples.Count)
                return null;
            // Returns a clone, so the caller's edits reach the database only through changeSample.
            PipeSample result = ((PipeSample)((PipeCharge)((PipeGeometry)allGeometries[geoIndex]).charges[chaIndex]).samples[samIndex]).Clone();

            return result;
        }


        /// <summary>
        /// Löscht ein Element der DataBase anhand der Probenbezeichnung
        /// </summary>
        public bool deleteSample(string geoName, double radius, string chargeName, string sampleName)
        {
            int geoIndex = findGeometry(geoName, radius);
            // A -1 passes straight through: findCharge and findSample return -1 for a -1 index, so
            // no early return is needed.
            int chaIndex = findCharge(geoIndex, chargeName);
            int samIndex = findSample(geoIndex, chaIndex, sampleName);
            return (geoIndex != -1 && chaIndex!=-1 && samIndex!=-1) &&  deleteSample(geoIndex, chaIndex, samIndex);
        }


        /// <summary>
        /// Löscht ein Element der DataBase anhand des Probenindexes
        /// </summary>
        public bool deleteSample(string geoName, double radius, string chargeName, int index)
        {
            int geoIndex = findGeometry(geoName, radius);
            int chaIndex = findCharge(geoName, radius, chargeName);
            // index is only checked against -1 here; deleteSample(int, int, int) checks the range.
            return (geoIndex != -1 && chaIndex != -1 && index != -1) && deleteSample(geoIndex, chaIndex, index);
           
        }

        /// <summary>
        /// Löscht ein Element der DataBase anhand der Indexnummern
        /// </summary>
        public bool deleteSample(int geoIndex, int chaIndex, int samIndex)
        {
            if (geoIndex > allGeometries.Count - 1)
                return false;
            if (geoIndex < 0)
                return false;
            PipeGeometry pg = (PipeGeometry)allGeometries[geoIndex];
            if (chaIndex > pg.charges.Count - 1)
                return false;
            if (chaIndex < 0)
                return false;
            PipeCharge pc = (PipeCharge)pg.charges[chaIndex];
            if (samIndex > pc.samples.Count - 1)
                return false;
            if (samIndex < 0)
                return false;
            PipeSample ps = (PipeSample)pc.samples[samIndex];


            // Win-Wert-Buch im PipeSample und somit Geometrie und Datenbank löschen
            foreach (double ph in ps.PHIH)
            {
                // Each angle of the sample is taken out of its charge before the sample goes, so
                // chargePointer must still be set at this point.
                ps.chargePointer.removedSampleAngle(ph);
            }
            recalculateMAXWI(); // Winkelwertbuch in der Datenbank neu berechnen.
            // PipeSample löschen
            pc.samples.RemoveAt(samIndex);
            // MAXWP is recomputed after the removal so the removed sample's nh no longer counts.
            // samples is a GetRange view, so the RemoveAt above also removed the sample from
            // allSamples.
            recalculateMAXWP(); // Winkelwertbuch der Proben neu berechnen.

            // Indizes richtig machen
            npro--;
            // Same bound update as in deleteCharge, applied to INDPR1 and INDPR2 over allSamples.
            double ind = pc.INDPR1 + samIndex;
            foreach (PipeCharge p in allCharges)
            {
                if (p.INDPR1 == ind || p.INDPR2 == ind)
                {
                    if (p.INDPR1 == ind && p.INDPR2 == ind)
                    {
                        p.INDPR2 = p.INDPR1 = 0;
                    }
                    else
                    {
                        p.INDPR2--;
                    }
                }
                else
                {
                    if (p.INDPR2 > ind)
                    {
                        p.INDPR2--;
                    }
                    if (p.INDPR1 > ind)
                    {
                        p.INDPR1--;
                    }
                }
            }
            arrangeInternalReferences();
            // Runs after arrangeInternalReferences so that pc.samples no longer holds the removed
            // sample.
            pc.recalculateSTREU_MPHI_DPHI();
            return true;
        }

        /// <summary>
        /// Gibt den Index zu der angegebenen Probe zurück
        /// (-1 wenn nicht gefunden)
        /// </summary>
        public int findSample(int geoIndex, int chaIndex, string sampleName)
        {
            if (geoIndex > allGeometries.Count - 1)
                return -1;
            if (geoIndex < 0)
                return -1;
            PipeGeometry pg = (PipeGeometry)allGeometries[geoIndex];
            if (chaIndex > pg.charges.Count - 1)
                return -1;
            if (chaIndex < 0)
                return -1;
            PipeCharge pc = (PipeCharge)pg.charges[chaIndex];
            // Sample names are stored padded to 80 characters, so the search key is padded the
            // same way.
            string sampleNameTemp = String.Copy(sampleName);
            while (sampleNameTemp.Length < 80)
                sampleNameTemp = sampleNameTemp + " ";
            ArrayList probenListe = pc.samples;
            for (int i = 0; i < probenListe.Count; i++)
            {
                if (((PipeSample)probenListe[i]).PROBSPEZ == sampleNameTemp)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Fügt eine Geometrie an diese Datenbank an.
        /// Gibt falsch zurück wenn die Einfügung fehlschlug
        /// </summary>
        public bool insertGeometry(PipeGeometry newGeometry)
        {
            // GEOSPEZ must have at least 10 characters. A geometry whose name and radius already
            // exist is rejected.
            int geoIndex = findGeometry(newGeometry.GEOSPEZ.Substring(0, 10), newGeometry.RADI);

            // Test, ob nicht die Geometrie schon drin ist
            if (geoIndex != -1)
            {
                return false;
            }

            // The new geometry's charges go after all existing ones: with 4 charges stored and 2
            // new, INDCH1 = 5 and INDCH2 = 6. A geometry with no charges makes indch2 smaller than
            // indch1 and is rejected.
            int indch1 = allCharges.Count + 1;
            int indch2 = allCharges.Count + newGeometry.charges.Count;

            if (indch2 < indch1)
            {
                return false;
            }

            int indpr1 = allSamples.Count + 1;
            int newSampleCount = allSamples.Count;
            foreach (PipeCharge pc in newGeometry.charges)
            {
                newSampleCount += pc.samples.Count;
            }

            // A geometry whose charges hold no samples at all is rejected the same way.
            if (newSampleCount < indpr1)
            {
                return false;
            }
            int indpr2 = indpr1;

            ngeo++;
            ncha += newGeometry.charges.Count;
            // Adds the number of new samples: with 5 stored and 3 new, indpr1 = 6, newSampleCount
            // = 8, so npro grows by 3.
            npro += newSampleCount - indpr1 + 1;
            newGeometry.INDCH1 = indch1;
            newGeometry.INDCH2 = indch2;
            allGeometries.Add(newGeometry);

            foreach (PipeCharge pc in newGeometry.charges)
            {
                // Each charge's samples follow those of the previous charge. A charge without
                // samples gets INDPR2 = INDPR1 - 1, which arrangeInternalReferences turns into an
                // empty list.
                pc.INDPR1 = indpr2;
                pc.INDPR2 = indpr2 + pc.samples.Count - 1;

                allCharges.Add(pc);
                foreach (PipeSample ps in pc.samples)
                {
                    allSamples.Add(ps);
                }

                indpr2 += pc.samples.Count;
            }

            arrangeInternalReferences();

            return true;
        }

        /// <summary>
        /// Fügt eine Charge in die Datenbank an der angegebenen Stelle
        /// in dem Sinne ein, dass an sie angehängt wird. Gibt false zurück,
        /// falls sie nicht ins Objekt geschrieben werden kann.
        /// </summary>
        public bool insertCharge(string geometryName, double radius, PipeCharge newCharge)
        {

            int geoIndex = findGeometry(geometryName, radius);

            if (geoIndex == -1)
                return false;

            PipeGeometry parent = (PipeGeometry)allGeometries[geoIndex];

            return insertCharge(parent, newCharge);

        }

        public bool insertCharge(int geoIndex, PipeCharge newCharge)
        {
            if (geoIndex >= 0 && geoIndex <= allGeometries.Count - 1)
            {
                return insertCharge((PipeGeometry)allGeometries[geoIndex], newCharge);
            }
            return false;
        }

        /// <summary>
        /// A charge without samples is rejected.
        /// </summary>
        private bool insertCharge(PipeGeometry parent, PipeCharge newCharge)
        {
            // Charge ohne Proben wird nicht eingefügt
            if (newCharge.samples.Count <= 0)
                return false;

            // Charge in den Arrays hinter der letzten Charge der Geometrie (ohne Chargen: hinter denen der Geometrien davor) anhängen
            int indch = parent.INDCH2 + 1;
            // A geometry with no charges has INDCH2 0, so its new charge goes after the charges of
            // all geometries before it, which are found by reference. parent must be in
            // allGeometries, or this loop runs past the end.
            if (parent.INDCH2 == 0)
            {
                indch = 1;
                for (int i = 0; allGeometries[i] != parent; i++)
                    indch += ((PipeGeometry)allGeometries[i]).charges.Count;
            }

            ncha++;

            // zunächst ohne Proben; insertSample zählt sie in npro
            newCharge.INDPR1 = 0;
            // Bounds are cleared so that insertSample places each sample afresh and counts it in
            // npro.
            newCharge.INDPR2 = 0;

            // indch is 1-based, while Insert takes a 0-based index.
            allCharges.Insert(indch - 1, newCharge);
            // Bounds at or after the new position move up by one; the parent's own bounds lie
            // below indch. Example: A 1..2 and B 3..4 with a new charge for A give indch 3, B 4..5
            // and A 1..3.
            foreach (PipeGeometry pg in allGeometries)
            {
                if (pg.INDCH1 >= indch)
                    pg.INDCH1 += 1;
                if (pg.INDCH2 >= indch)
                    pg.INDCH2 += 1;
            }
            if (parent.INDCH1 == 0)
                parent.INDCH1 = indch;
            parent.INDCH2 = indch;

            // Proben in den Arrays anhängen. Proben zeigen auf ihre Eltern!
            foreach (PipeSample s in newCharge.samples)
            {
                // The foreach keeps enumerating the caller's list even though
                // arrangeInternalReferences replaces newCharge.samples inside insertSample.
                insertSample(parent, newCharge, s);
            }

            arrangeInternalReferences();

            return true;
        }

        /// <summary>
        /// Fügt eine Sample in die Datenbank an der angegebenen Stelle
        /// in dem Sinne ein, dass an sie angehängt wird. Gibt false zurück,
        /// falls sie nicht ins Objekt geschrieben werden kann.
        /// </summary>
        public bool insertSample(string geometryName, double radius, string chargeName, PipeSample newSample)
        {

            int geoIndex = findGeometry(geometryName, radius);
            if (geoIndex == -1)
                return false;

            int chaIndex = findCharge(geoIndex, chargeName);
            if (chaIndex == -1)
                return false;

            return insertSample(geoIndex, chaIndex, newSample);

        }
        public bool insertSample(int geoIndex, int chaIndex, PipeSample newSample)
        {

            if (geoIndex >= 0 && geoIndex <= allGeometries.Count - 1)
            {

                PipeGeometry parentparent = (PipeGeometry)allGeometries[geoIndex];

                if (chaIndex >= 0 && chaIndex <= parentparent.charges.Count - 1)
                {
                    PipeCharge parent = (PipeCharge)parentparent.charges[chaIndex];

                    return insertSample(parentparent, parent, newSample);

                }
            }

            return false;

        }


        /// <summary>
        /// Fügt eine Sample in die Datenbank an der angegebenen Stelle
        /// in dem Sinne ein, dass an sie angehängt wird. Gibt false zurück,
        /// falls sie nicht ins Objekt geschrieben werden kann.
        /// </summary>
        public bool insertSample(PipeGeometry parentparent, PipeCharge parent, PipeSample newSample)
        {

            // Proben in den Arrays anhängen
            npro += 1;

            // die Position hinter der letzten Probe der Charge (ohne Proben: hinter denen der Chargen davor) ist die neue zu belegende Position des PipeSamples
            int newplace = parent.INDPR2 + 1;
            // As with charges, the first sample of a charge goes after the samples of all charges
            // before it in allCharges. This relies on their samples lists being current.
            if (parent.INDPR2 == 0)
            {
                newplace = 1;
                for (int i = 0; allCharges[i] != parent; i++)
                    newplace += ((PipeCharge)allCharges[i]).samples.Count;
            }

            // Converts the 1-based position to a 0-based index.
            allSamples.Insert(newplace - 1, newSample);
            // Verweise in Charge und Geometry korrigieren
            foreach (PipeCharge pc in allCharges)
            {

                if (pc.INDPR1 >= newplace)
                {
                    pc.INDPR1 += 1;
                }
                if (pc.INDPR2 >= newplace)
                {
                    pc.INDPR2 += 1;
                }
            }
            if (parent.INDPR1 == 0)
                parent.INDPR1 = newplace;
            parent.INDPR2 = newplace;

            arrangeInternalReferences();

            // Needs arrangeInternalReferences first, because that call sets
            // newSample.chargePointer.
            newSample.chargePointer.recalculateSTREU_MPHI_DPHI();

            return true;
        }

        /// <summary>
        /// Ändert die Geometry an der angegebenen Stelle im Datenbankarray.
        /// Ist nichts an dieser Stelle im Array, wird nichts geändert und
        /// es wird false zurück gegeben.
        /// </summary>
        public bool changeGeometry(int geoIndex, string newName, double newRadius)
        {
            // alle Zeichenketten auf eine einheitliche Länge bringen
            if (newName.Length <= 0 || newName.Length > 10)
                return false;
            // GEOSPEZ becomes 10 characters of name plus 10 of radius text in Constants.english,
            // the layout findGeometry parses. Example: "R1" with 25.4 gives "R1        25.4
            // ". Radius text longer than 10 characters is rejected.
            while (newName.Length < 10)
                newName = newName + " ";
            string tmp = newRadius.ToString(Constants.english);
            if (tmp.Length > 10)
                return false;
            while (tmp.Length < 10)
                tmp = tmp + " ";


            if (geoIndex >= 0 && geoIndex <= allGeometries.Count - 1)
            {
                PipeGeometry pipeTmp = (PipeGeometry)allGeometries[geoIndex];
                pipeTmp.GEOSPEZ = newName + tmp;
                pipeTmp.RADI = newRadius;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ändert die Charge an der angegebenen Stelle im Datenbankarray.
        /// Ist nichts an dieser Stelle im Array, wird nichts geändert und
        /// es wird false zurück gegeben.
        /// </summary>
        public bool changeCharge(int geoIndex, int chaIndex, string newName)
        {
            // alle Zeichenketten auf eine einheitliche Länge bringen
            if (newName.Length <= 0 || newName.Length > 20)
                return false;
            // Padded to 20, the width findCharge compares against.
            while (newName.Length < 20)
                newName = newName + " ";


            if (geoIndex >= 0 && geoIndex <= allGeometries.Count - 1)
            {
                PipeGeometry pipeTmp = (PipeGeometry)allGeometries[geoIndex];
                if (chaIndex >= 0 && chaIndex <= pipeTmp.charges.Count - 1)
                {
                    PipeCharge chargeTmp = (PipeCharge)pipeTmp.charges[chaIndex];
                    chargeTmp.CHSPEZ = newName;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Ändert die Sample an der angegebenen Stelle im Datenbankarray.
        /// Ist nichts an dieser Stelle im Array, wird nichts geändert.
        /// </summary>
        public void changeSample(int geoIndex, int chaIndex, int samIndex, PipeSample sample)
        {
            if (geoIndex < 0)
            {
                return;
            }
            if (geoIndex >= allGeometries.Count)
            {
                return;
            }
            if (chaIndex < 0)
            {
                return;
            }
            if (chaIndex >= ((PipeGeometry)allGeometries[geoIndex]).charges.Count)
            {
                return;
            }
            if (samIndex < 0)
            {
                return;
            }
            if (samIndex >= ((PipeCharge)((PipeGeometry)allGeometries[geoIndex]).charges[chaIndex]).samples.Count)
            {
               return;
            }
            // Only a sample with exactly the same PHIH angles and the same chargePointer is
            // accepted; anything else is ignored without any signal to the caller.
            PipeSample oldSample = (PipeSample)((PipeCharge)((PipeGeometry)allGeometries[geoIndex]).charges[chaIndex]).samples[samIndex];

            // Sicherheitshalber noch einige Proben, die sich evt. vom copy vom nicht änderbaren Werte unterscheiden können
            if (oldSample.PHIH.Length != sample.PHIH.Length)
            {
                return;
            }
            for (int i = 0; i < oldSample.PHIH.Length; i++)
            {
                if (oldSample.PHIH[i] != sample.PHIH[i])
                {
                    return;
                }
            }

            if (oldSample.chargePointer != sample.chargePointer)
            {
                return;
            }
            ((PipeCharge)((PipeGeometry)allGeometries[geoIndex]).charges[chaIndex]).samples[samIndex] = sample.Clone();
            ((PipeCharge)((PipeGeometry)allGeometries[geoIndex]).charges[chaIndex]).recalculateSTREU_MPHI_DPHI();
            // The assignment above stores a clone, so the caller's object stays detached, and it
            // writes through the samples view into allSamples.
            arrangeInternalReferences();                

        }


        /// <summary>
        /// No range checks here: an invalid index throws ArgumentOutOfRangeException.
        /// </summary>
        public string getGEOSPEZ(int geoIndex)
        {
            return ((PipeGeometry)allGeometries[geoIndex]).GEOSPEZ;
        }

        public double getRADI(int geoIndex)
        {
            return ((PipeGeometry)allGeometries[geoIndex]).RADI;
        }

        public string getCHSPEZ(int geoIndex, int chaIndex)
        {
            return ((PipeCharge)((PipeGeometry)allGeometries[geoIndex]).charges[chaIndex]).CHSPEZ;
        }

        /// <summary>
        /// Gibt die Parameter der Kurven 1,2 und 3 zurück
        /// </summary>
        public void getCurveParameters(int curveType, int geoIndex, int chaIndex, out double c, out double n, out double d)
        {
            // Out-of-range indices or a curveType other than 1, 2 or 3 leave all three at 0.
            // Unlike the TempChargesFile method, nothing tells the caller.
            c = 0;
            n = 0;
            d = 0;
            if (geoIndex < 0)
            {
                c=0;
                n = 0;
                d = 0;
                return;
            }
            if (geoIndex >= allGeometries.Count)
            {
                c = 0;
                n = 0;
                d = 0;
                return;
            }
            if (chaIndex < 0)
            {
                c = 0;
                n = 0;
                d = 0;
                return;
            }
            if (chaIndex >= ((PipeGeometry)allGeometries[geoIndex]).charges.Count)
            {
                c = 0;
                n = 0;
                d = 0;
                return;
            }
            PipeCharge pc = (PipeCharge)((PipeGeometry)allGeometries[geoIndex]).charges[chaIndex];
            if (curveType == 1)
            {
                c = pc.curveParam.curve1c;
                n = pc.curveParam.curve1n;
                d = pc.curveParam.curve1d;
            }
            if (curveType == 2)
            {
                c = pc.curveParam.curve2c;
                n = pc.curveParam.curve2n;
                d = pc.curveParam.curve2d;
            }
            if (curveType == 3)
            {
                c = pc.curveParam.curve3c;
                n = pc.curveParam.curve3n;
                d = pc.curveParam.curve3d;
            }
        }



        /// <summary>
        /// Arbeitet internes Verweissystem des Datenbankobjektes ab. 
        /// Da alle Arrays auf leere oder unbelegte Arrays zeigen können,
        /// so wird das Verweissystem so umgearbeitet, dass es am Ende so aussieht:
        /// Geometry -> zeigt auf -> Charge
        /// Charge -> zeigt auf -> Sample
        /// Sample -> zeigt auf -> Charge
        /// Charge -> zeigt auf -> Geometry
        /// </summary>
        private void arrangeInternalReferences()
        {
            // Indizes von Chargen umrechnen
            foreach (PipeCharge pc in allCharges)
            {
                // Example: INDPR1 3 and INDPR2 5 give GetRange(2, 3), which is flat samples 3 to
                // 5. GetRange returns a view on allSamples that stays valid only until allSamples
                // is changed directly, which is why every insert and delete rebuilds these lists.
                if (pc.INDPR1 != 0 && pc.INDPR2 != 0)
                {
                    int range = 1 + pc.INDPR2 - pc.INDPR1;
                    pc.samples = allSamples.GetRange(pc.INDPR1 - 1, range);
                }
                else
                {
                    pc.samples = new ArrayList();
                }
            }

            // Indizes von Geometrien umrechnen
            foreach (PipeGeometry pg in allGeometries)
            {
                // Charge lists are built after the sample lists, and back pointers come last
                // because they walk the new lists.
                if (pg.INDCH1 != 0 && pg.INDCH2 != 0)
                {
                    int range = 1 + pg.INDCH2 - pg.INDCH1;
                    pg.charges = allCharges.GetRange(pg.INDCH1 - 1, range);
                }
                else
                {
                    pg.charges = new ArrayList();
                }
            }


            // chargePointer in allen Proben korrigieren
            foreach (PipeGeometry pg in allGeometries)
            {
                foreach (PipeCharge pc in pg.charges)
                {
                    foreach (PipeSample ps in pc.samples)
                    {
                        ps.chargePointer = pc;
                    }
                    pc.geometryPointer = pg;
                }
            }
        }

        /// <summary>
        /// MAXWI in der Datenbank neu berechnen
        /// </summary>
        private void recalculateMAXWI()
        {
            // Both maxima are 0 when their list is empty.
            int max = 0;
            foreach (PipeGeometry pg in allGeometries)
            {
                max = Math.Max(max, pg.n);
            }
            maxwi = max;
        }

        /// <summary>
        /// MAXWP in der Datenbank neu berechnen
        /// </summary>
        private void recalculateMAXWP()
        {
            int max = 0;
            foreach (PipeSample ps in allSamples)
            {
                max = Math.Max(max, ps.nh);
            }
            maxwp = max;
        }

        /// <summary>
        /// Lies Datenbank vom StreamReader ein
        /// </summary>
        public void loadDataBase(StreamReader sr)
        {
            // parseCounter counts file lines from 1 so a ParseFileException can report where
            // reading stopped.
            parseCounter = 1;
            readHeader(sr);			// Headersatz einlesen

            // Verweise einlesen

            // Geometrien
            allGeometries = new ArrayList(ngeo);
            // The header counts decide how many records are read. The file holds all geometries,
            // then all charges, then all samples, and the per-parent lists exist only after
            // arrangeInternalReferences below.
            for (int i = 0; i < ngeo; i++)
            {
                PipeGeometry newGeometry = new PipeGeometry();
                readGeometry(sr, newGeometry);
                allGeometries.Add(newGeometry);
            }

            // Chargen
            allCharges = new ArrayList(ncha);
            for (int i = 0; i < ncha; i++)
            {
                PipeCharge newCharge = new PipeCharge();
                readCharge(sr, newCharge);
                allCharges.Add(newCharge);
            }

            // Proben
            allSamples = new ArrayList(npro);
            for (int i = 0; i < npro; i++)
            {
                PipeSample newSample = new PipeSample();
                readSample(sr, newSample);
                allSamples.Add(newSample);
            }

            arrangeInternalReferences();
        }

        /// <summary>
        /// Speichert die aktuellen Objekte und deren Referenzen in einer Datei
        /// im BEND Standard. 
        /// </summary>
        public void saveDataBase(StreamWriter sw)
        {
            PipeGeometry pipeGeom = null;
            PipeCharge pipeCharge = null;
            IEnumerator enumGeom = null;
            IEnumerator enumCharge = null;

            // Writes the header counts ngeo, ncha and npro, which must equal the number of records
            // written below or loading reads the wrong number.
            bool written = writeHeader(sw);

            foreach (PipeGeometry pipeGeometry in allGeometries)
            {
                written &= writeGeometry(sw, pipeGeometry);
            }

            // Walking the geometries and then their charges reproduces allCharges order only
            // because each geometry's charges form one contiguous run; the stored INDCH bounds
            // depend on that.
            enumGeom = allGeometries.GetEnumerator();
            while (enumGeom.MoveNext())
            {
                pipeGeom = (PipeGeometry)enumGeom.Current;
                foreach (PipeCharge pipeCharge2 in pipeGeom.charges)
                {
                    written &= writeCharge(sw, pipeCharge2);
                }
            }

            enumGeom = allGeometries.GetEnumerator();
            while (enumGeom.MoveNext())
            {
                pipeGeom = (PipeGeometry)enumGeom.Current;
                enumCharge = pipeGeom.charges.GetEnumerator();
                while (enumCharge.MoveNext())
                {
                    pipeCharge = (PipeCharge)enumCharge.Current;
                    foreach (PipeSample pipeSample in pipeCharge.samples)
                    {
                        written &= writeSample(sw, pipeSample);
                    }
                }
            }
            // A failed record does not stop the rest, so the stream may hold a partial database
            // when this throws.
            if (!written)
                throw new IOException("Die Datenbank konnte nicht vollständig geschrieben werden.");
        }

        #region Import-Filter-Funktionen
        //********************************************************************************
        // Funktion für den Import
        //********************************************************************************

        /// <summary>
        /// Liest ein Dataset ein
        /// </summary>
        private void readHeader(StreamReader sr)
        {
            // Header
            try
            {
                // Five 10-character fields on one line; the ReadLine after them drops the rest of
                // that line.
                StringImporter.readFromStream(out ngeo, 10, false, sr);			// Anzahl Geometrien
                StringImporter.readFromStream(out ncha, 10, false, sr);			// Anzahl Chargen
                StringImporter.readFromStream(out npro, 10, false, sr);			// Anzahl Proben
                StringImporter.readFromStream(out maxwi, 10, false, sr);			// Anzahl Wertepaare, die in einem Teilfeld höchstens vorkommen
                                                           // von Winkel und Abstand von innerer Nulllinie
                StringImporter.readFromStream(out maxwp, 10, false, sr);			// Anzahl Wertepaare, die in einem Teilfeld höchstens vorkommen
                                                           // von Probenwinkel und zugehöriger Zielkrümmung
                sr.ReadLine();
                parseCounter++;
            }
            catch (Exception e)
            {
                Console.Write("Message:");
                Console.WriteLine(e.Message);
                ParseFileException exc = new ParseFileException();
                exc.errorLine = parseCounter;
                exc.hint = exc.hint + "Der Fehler entstand beim Lesen der Datenbank (konnte Header nicht lesen).\n";
                throw exc;
            }
        }

        /// <summary>
        /// Liest ein Geometrie-Dataset ein
        /// </summary>
        private void readGeometry(StreamReader sr, PipeGeometry pg)
        {
            try
            {
                // Lines per geometry: name, radius, INDCH bounds, n, n angle lines, then 3 lines
                // of AWU/AWO pairs. With n = 4 that is 11 lines. writeGeometry must keep the same
                // order and widths.
                StringImporter.readLineFromStream(out pg.GEOSPEZ, 20, sr);											// Geometriebezeichnung
                parseCounter++;
                StringImporter.readLineFromStream(out pg.RADI, 20, Constants.english, sr);											// Bezeichnung des Krümmungsradius
                parseCounter++;
                StringImporter.readFromStream(out pg.INDCH1, 10, false, sr);											// Index der ersten der in diese Geometrie eingesetzten Chargen im Chargenfeld
                StringImporter.readFromStream(out pg.INDCH2, 10, false, sr);											// Index der letzten der in diese Geometrie eingesetzten Chargen im Chargenfeld
                sr.ReadLine();
                parseCounter++;
                StringImporter.readFromStream(out pg.n, 10, false, sr);												// Anzahl Winkelwertepaare
                sr.ReadLine();
                parseCounter++;
                pg.PHI = new double[pg.n];
                for (int count = 0; count < pg.n; count++)
                {
                    StringImporter.readLineFromStream(out pg.PHI[count], 20, Constants.english, sr);											// Winkel-Werte
                    parseCounter++;
                }
                pg.AWU = new double[3];
                pg.AWO = new double[3];
                for (int count = 0; count < 3; count++)
                {
                    StringImporter.readFromStream(out pg.AWU[count], 20, Constants.english, sr);											// Winkel untere Nulllinie
                    StringImporter.readFromStream(out pg.AWO[count], 20, Constants.english, sr);											// Winkel obere Nulllinie
                    sr.ReadLine();
                    parseCounter++;
                }
            }
            catch
            {
                ParseFileException exc = new ParseFileException();
                exc.errorLine = parseCounter;
                exc.hint = exc.hint + "Der Fehler entstand beim Lesen der Datenbank im Geometrie-Feld.\n";
                throw exc;
            }
        }

        /// <summary>
        /// Liest ein Charge-Dataset ein
        /// </summary>
        private void readCharge(StreamReader sr, PipeCharge pc)
        {
            try
            {
                // Lines per charge: name, INDPR bounds, N, two lines per N entry, then 6 curve
                // parameter lines. With N = 2 that is 13 lines.
                StringImporter.readLineFromStream(out pc.CHSPEZ, 20, sr);									// Chargenbezeichnung
                parseCounter++;
                StringImporter.readFromStream(out pc.INDPR1, 10, false, sr);								// Index der ersten der in diese Charge eingesetzten Proben im Probenfeld
                StringImporter.readFromStream(out pc.INDPR2, 10, false, sr);								// Index der letzten der in diese Charge eingesetzten Proben im Probenfeld
                sr.ReadLine();
                parseCounter++;
                StringImporter.readFromStream(out pc.N, 10, false, sr);												// N
                sr.ReadLine();
                parseCounter++;
                pc.DPHI = new double[pc.N];
                pc.MPHI = new int[pc.N];
                pc.STREU1 = new double[pc.N];
                pc.STREU2 = new double[pc.N];
                for (int count = 0; count < pc.N; count++)
                {
                    StringImporter.readFromStream(out pc.DPHI[count], 20, Constants.english, sr);								// Winkel
                    StringImporter.readFromStream(out pc.MPHI[count], 10, false, sr);									// Anzahl Stützstellen zum betreffenden Winkel
                    sr.ReadLine();
                    parseCounter++;
                    StringImporter.readFromStream(out pc.STREU1[count], 20, Constants.english, sr);								// Streuband
                    StringImporter.readFromStream(out pc.STREU2[count], 20, Constants.english, sr);								// Streuband
                    sr.ReadLine();
                    parseCounter++;
                }

                // Curves 1 and 2 each hold c, n and d, then abs and rel; curve 3 adds corr on its
                // second line.
                StringImporter.readFromStream(out pc.curveParam.curve1c, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve1n, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve1d, 20, Constants.english, sr);
                sr.ReadLine();
                parseCounter++;
                StringImporter.readFromStream(out pc.curveParam.curve1abs, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve1rel, 20, Constants.english, sr);
                sr.ReadLine();
                parseCounter++;
                StringImporter.readFromStream(out pc.curveParam.curve2c, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve2n, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve2d, 20, Constants.english, sr);
                sr.ReadLine();
                parseCounter++;
                StringImporter.readFromStream(out pc.curveParam.curve2abs, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve2rel, 20, Constants.english, sr);
                sr.ReadLine();
                parseCounter++;
                StringImporter.readFromStream(out pc.curveParam.curve3c, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve3n, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve3d, 20, Constants.english, sr);
                sr.ReadLine();
                parseCounter++;
                StringImporter.readFromStream(out pc.curveParam.curve3abs, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve3rel, 20, Constants.english, sr);
                StringImporter.readFromStream(out pc.curveParam.curve3corr, 20, Constants.english, sr);
                sr.ReadLine();
                parseCounter++;

            }
            catch
            {
                ParseFileException exc = new ParseFileException();
                exc.errorLine = parseCounter;
                exc.hint = exc.hint + "Der Fehler entstand beim Lesen der Datenbank im Chargen-Feld.\n";
                throw exc;
            }
        }

        /// <summary>
        /// Liest ein Sample-Dataset ein
        /// </summary>
        private void readSample(StreamReader sr, PipeSample ps)
        {
            try
            {
                // Lines per sample: name (80 wide), nh, nh angle lines, then nh + 2 lines of three
                // values. With nh = 3 that is 10 lines.
                StringImporter.readLineFromStream(out ps.PROBSPEZ, 80, sr);												// Probenspezifikation
                parseCounter++;
                StringImporter.readLineFromStream(out ps.nh, 10, false, sr);												// AnzahlWinkelsaetze
                parseCounter++;
                ps.PHIH = new double[ps.nh];
                for (int count = 0; count < ps.nh; count++)
                {
                    StringImporter.readLineFromStream(out ps.PHIH[count], 20, Constants.english, sr);										// PHIH
                    parseCounter++;
                }

                // AKO has two more rows than PHIH.
                ps.AKO = new double[ps.nh + 2][];				// AK, ABST, Winkel
                for (int count = 0; count < ps.nh + 2; count++)
                {
                    ps.AKO[count] = new double[3];
                    StringImporter.readFromStream(out ps.AKO[count][0], 20, Constants.english, sr);
                    StringImporter.readFromStream(out ps.AKO[count][1], 20, Constants.english, sr);
                    StringImporter.readFromStream(out ps.AKO[count][2], 20, Constants.english, sr);
                    sr.ReadLine();
                    parseCounter++;
                }

            }
            catch
            {
                ParseFileException exc = new ParseFileException();
                exc.errorLine = parseCounter;
                exc.hint = exc.hint + "Der Fehler entstand beim Lesen der Datenbank im Proben-Feld.\n";
                throw exc;
            }
        }



        //********************************************************************************
        // Funktion für den Export
        //********************************************************************************
        /// <summary>
        /// Schreibt ein Dataset heraus
        /// </summary>
        private bool writeHeader(StreamWriter sw)
        {
            try
            {
                StringExporter.writeToStream(ngeo, 10, PaddingStyle.PadLeft, Constants.english, sw);			// Anzahl Geometrien
                StringExporter.writeToStream(ncha, 10, PaddingStyle.PadLeft, Constants.english, sw);			// Anzahl Chargen
                StringExporter.writeToStream(npro, 10, PaddingStyle.PadLeft, Constants.english, sw);			// Anzahl Proben
                StringExporter.writeToStream(maxwi, 10, PaddingStyle.PadLeft, Constants.english, sw);			// Anzahl Wertepaare, die in einem Teilfeld höchstens vorkommen
                // von Winkel und Abstand von innerer Nulllinie
                StringExporter.writeToStream(maxwp, 10, PaddingStyle.PadLeft, Constants.english, sw);			// Anzahl Wertepaare, die in einem Teilfeld höchstens vorkommen
                // von Probenwinkel und zugehöriger Zielkrümmung
                sw.WriteLine();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Schreibt ein Geometrie-Dataset heraus
        /// </summary>
        private bool writeGeometry(StreamWriter sw, PipeGeometry pg)
        {

            // Uses the same field widths as readGeometry: 20 for names and floats, 10 for
            // integers.
            string floatFormatString = FloatFormatter.makeFormatString(20, 10);

            try
            {
                // Names are padded on the right, numbers on the left.
                StringExporter.writeToStream(pg.GEOSPEZ, 20, PaddingStyle.PadRight, sw);											// Geometriebezeichnung
                sw.WriteLine();
                StringExporter.writeToStream(pg.RADI, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);											// Bezeichnung des Krümmungsradius
                sw.WriteLine();
                StringExporter.writeToStream(pg.INDCH1, 10, PaddingStyle.PadLeft, Constants.english, sw);										// Index der ersten der in diese Geometrie eingesetzten Chargen im Chargenfeld
                StringExporter.writeToStream(pg.INDCH2, 10, PaddingStyle.PadLeft, Constants.english, sw);										// Index der letzten der in diese Geometrie eingesetzten Chargen im Chargenfeld
                sw.WriteLine();
                StringExporter.writeToStream(pg.n, 10, PaddingStyle.PadLeft, Constants.english, sw);												// Anzahl Winkelwertepaare
                sw.WriteLine();
                for (int count = 0; count < pg.n; count++)
                {
                    StringExporter.writeToStream(pg.PHI[count], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);										// Winkel-Werte
                    sw.WriteLine();
                }
                for (int count = 0; count < 3; count++)
                {
                    StringExporter.writeToStream(pg.AWU[count], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);										// Winkel untere Nulllinie
                    StringExporter.writeToStream(pg.AWO[count], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);										// Winkel obere Nulllinie
                    sw.WriteLine();
                }

            }
            catch
            {
                // Failure is reported as false rather than thrown, and saveDataBase collects these
                // results.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Schreibt ein Charge-Dataset heraus
        /// </summary>
        private bool writeCharge(StreamWriter sw, PipeCharge pc)
        {

            string floatFormatString = FloatFormatter.makeFormatString(20, 10);

            try
            {
                StringExporter.writeToStream(pc.CHSPEZ, 20, PaddingStyle.PadRight, sw);								// Chargenbezeichnung
                sw.WriteLine();
                StringExporter.writeToStream(pc.INDPR1, 10, PaddingStyle.PadLeft, Constants.english, sw);								// Index der ersten der in diese Charge eingesetzten Proben im Probenfeld
                StringExporter.writeToStream(pc.INDPR2, 10, PaddingStyle.PadLeft, Constants.english, sw);								// Index der letzten der in diese Charge eingesetzten Proben im Probenfeld
                sw.WriteLine();
                StringExporter.writeToStream(pc.N, 10, PaddingStyle.PadLeft, Constants.english, sw);													// N
                sw.WriteLine();
                for (int count = 0; count < pc.N; count++)
                {
                    StringExporter.writeToStream(pc.DPHI[count], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);									// Winkel
                    StringExporter.writeToStream(pc.MPHI[count], 10, PaddingStyle.PadLeft, Constants.english, sw);									// Anzahl Stützstellen zum betreffenden Winkel
                    sw.WriteLine();
                    StringExporter.writeToStream(pc.STREU1[count], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);								// Streuband
                    StringExporter.writeToStream(pc.STREU2[count], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);								// Streuband
                    sw.WriteLine();
                }

                StringExporter.writeToStream(pc.curveParam.curve1c, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve1n, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve1d, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                sw.WriteLine();
                StringExporter.writeToStream(pc.curveParam.curve1abs, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve1rel, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                sw.WriteLine();
                StringExporter.writeToStream(pc.curveParam.curve2c, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve2n, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve2d, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                sw.WriteLine();
                StringExporter.writeToStream(pc.curveParam.curve2abs, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve2rel, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                sw.WriteLine();
                StringExporter.writeToStream(pc.curveParam.curve3c, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve3n, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve3d, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                sw.WriteLine();
                StringExporter.writeToStream(pc.curveParam.curve3abs, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve3rel, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                StringExporter.writeToStream(pc.curveParam.curve3corr, 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                sw.WriteLine();

            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Schreibt ein Sample-Dataset heraus
        /// </summary>
        private bool writeSample(StreamWriter sw, PipeSample ps)
        {
            string floatFormatString = FloatFormatter.makeFormatString(20, 10);

            try
            {
                StringExporter.writeToStream(ps.PROBSPEZ, 80, PaddingStyle.PadRight, sw);												// Probenspezifikation
                sw.WriteLine();
                StringExporter.writeToStream(ps.nh, 10, PaddingStyle.PadLeft, Constants.english, sw);												// AnzahlWinkelsaetze
                sw.WriteLine();
                for (int count = 0; count < ps.nh; count++)
                {
                    StringExporter.writeToStream(ps.PHIH[count], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);										// PHIH
                    sw.WriteLine();
                }
                for (int count = 0; count < ps.nh + 2; count++)
                {				// AK, ABST, Winkel
                    StringExporter.writeToStream(ps.AKO[count][0], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                    StringExporter.writeToStream(ps.AKO[count][1], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                    StringExporter.writeToStream(ps.AKO[count][2], 20, PaddingStyle.PadLeft, floatFormatString, Config.Constants.english, sw);
                    sw.WriteLine();
                }

            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

    }
}
