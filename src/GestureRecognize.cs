/*
 * Recognises arm gestures from Kinect skeleton data and turns them into remote-control keys.
 * SaveJointsSkeleton writes the hands, elbows and shoulders into six 15-slot ring buffers that
 * share one write index. CreaEvent then reads those buffers through least-squares line fits
 * (DetectLinePlanP/O), pose checks and stillness tests. The lastEvent and leTemps fields carry
 * state between calls: they hold the timing gates and the two-step confirmations. When a gesture
 * matches, CreaEvent calls MyWebRequest.GetResponse with a key and returns a text label.
 */
using Microsoft.Kinect;
using System;


namespace Freemote_with_KINECT
{
    // Classe contenant les fonctions de reconnaissance gestuelle et le lancement des requetes http
    class GestureRecognize
    {
        /// <summary>
        /// Ring buffers of the last 15 samples for each joint. Slots that have not been written yet
        /// hold default Joint values, with position (0,0,0).
        /// </summary>
        public Joint[] jointMainGauche = new Joint[15],
            jointMainDroite = new Joint[15], 
            jointCoudeGauche = new Joint[15],
            jointCoudeDroite = new Joint[15], 
            jointEpauleGauche = new Joint[15],
            jointEpauleDroite = new Joint[15];
        /// <summary>
        /// Slot most recently written by SaveJointsSkeleton. The detectors treat it as the newest
        /// sample and (index+1)%15 as the oldest.
        /// </summary>
        private ushort indexJointsSave = 0;
        /// <summary>
        /// Label of the last recognised step. CreaEvent compares it to decide between a first "Pré"
        /// step and its confirmation, and to block repeats.
        /// </summary>
        public string lastEvent;
        /// <summary>
        /// Time of the last detection. CreaEvent measures the 850 ms and 2500 ms gates from it.
        /// </summary>
        private DateTime leTemps = DateTime.Now;// sert pour la temporisation entre deux detections

        /// <summary>
        /// DetectPause writes rTest (right upper-arm slope) and DetectVerticalLine writes dTest (Y
        /// displacement), so both can be read from outside.
        /// </summary>
        public double aTest, bTest,rTest,dTest; // sert pour les test

        // methode pour sauvegarder la position des articulations dans des tableaux
        public Joint[] SaveJointsSkeleton(Skeleton skeleton)
        {
            // The previous slot is kept so that an untracked joint can copy its last known
            // position.
            ushort indexJointsSaveOld = indexJointsSave;
            // The index is advanced before writing, so after the call it points at the newest
            // sample. Example: 14 becomes 0, and slot 0 gets the new data.
            indexJointsSave = (ushort)((indexJointsSave + 1) % 15);

            // If a joint is not Tracked, its previous sample is repeated. This keeps the
            // regressions and stillness tests working on the last known position instead of an
            // unreliable one.
            if (skeleton.Joints[JointType.HandLeft].TrackingState == JointTrackingState.Tracked)
                jointMainGauche[indexJointsSave] = skeleton.Joints[JointType.HandLeft];
            else
                jointMainGauche[indexJointsSave] = jointMainGauche[indexJointsSaveOld];

            if (skeleton.Joints[JointType.HandRight].TrackingState == JointTrackingState.Tracked)
                jointMainDroite[indexJointsSave] = skeleton.Joints[JointType.HandRight];
            else
                jointMainDroite[indexJointsSave] = jointMainDroite[indexJointsSaveOld];

            if (skeleton.Joints[JointType.ElbowLeft].TrackingState == JointTrackingState.Tracked)
                jointCoudeGauche[indexJointsSave] = skeleton.Joints[JointType.ElbowLeft];
            else
                jointCoudeGauche[indexJointsSave] = jointCoudeGauche[indexJointsSaveOld];

            if (skeleton.Joints[JointType.ElbowRight].TrackingState == JointTrackingState.Tracked)
                jointCoudeDroite[indexJointsSave] = skeleton.Joints[JointType.ElbowRight];
            else
                jointCoudeDroite[indexJointsSave] = jointCoudeDroite[indexJointsSaveOld];

            if (skeleton.Joints[JointType.ShoulderLeft].TrackingState == JointTrackingState.Tracked)
                jointEpauleGauche[indexJointsSave] = skeleton.Joints[JointType.ShoulderLeft];
            else
                jointEpauleGauche[indexJointsSave] = jointEpauleGauche[indexJointsSaveOld];

            if (skeleton.Joints[JointType.ShoulderRight].TrackingState == JointTrackingState.Tracked)
                jointEpauleDroite[indexJointsSave] = skeleton.Joints[JointType.ShoulderRight];
            else
                jointEpauleDroite[indexJointsSave] = jointEpauleDroite[indexJointsSaveOld];

            // Returns the right-hand buffer itself, not a copy. The other buffers are only
            // reachable through the public fields.
            return jointMainDroite;
        }

        // Créer les regressions linéaires (plans X/Y)
        public double[] DetectLinePlanP(Joint[] joint, ushort index)
        {
            // Holds [slope A, intercept B, |correlation R|] of the least-squares line Y = A·X + B.
            double[] dataReturn = new double[3];
            double Xmoyen = 0, Ymoyen = 0, X2moyen = 0, XYmoyen = 0;
            int newIndex;
            // The walk back from index wraps modulo the length and visits every slot exactly once.
            // The sums therefore do not depend on where the index is.
            for (ushort i = 0; i < joint.GetLongLength(0); i++)
            {
                newIndex = index - i;

                if (newIndex < 0)
                    newIndex = newIndex + joint.GetLength(0);

                Xmoyen = Xmoyen + joint[newIndex].Position.X;
                Ymoyen = Ymoyen + joint[newIndex].Position.Y;

                X2moyen = X2moyen + Math.Pow(joint[newIndex].Position.X, 2);
                XYmoyen = XYmoyen + joint[newIndex].Position.X * joint[newIndex].Position.Y;

            }
            // Turns the sums into means. An empty array would divide by zero and give NaN.
            Xmoyen = Xmoyen / joint.GetLength(0);
            Ymoyen = Ymoyen / joint.GetLength(0);
            X2moyen = X2moyen / joint.GetLength(0);
            XYmoyen = XYmoyen / joint.GetLength(0);

            double A = 0;
            double B = 0;
            double R = 0;
            double ecartSigmaX = 0;
            double ecartSigmaY = 0;


            // A = cov(X,Y)/var(X). If every X is equal, var is 0 and A stays 0, so a perfectly
            // vertical path reads as slope 0. Example: (0,0),(1,1),(2,2) gives means 1 and 1,
            // X²mean = XYmean = 5/3, cov = var = 2/3, so A = 1 and B = 0.
            if ((X2moyen - (Xmoyen * Xmoyen)) != 0)
                A = (XYmoyen - Xmoyen * Ymoyen) / (X2moyen - (Xmoyen * Xmoyen));

            B = Ymoyen - A * Xmoyen;

            for (ushort i = 0; i < joint.GetLength(0); i++)
            {
                newIndex = index - i;
                if (newIndex < 0)
                    newIndex = newIndex + joint.GetLength(0);

                ecartSigmaX = ecartSigmaX + Math.Pow((joint[newIndex].Position.X - Xmoyen), 2);
                ecartSigmaY = ecartSigmaY + Math.Pow((joint[newIndex].Position.Y - Ymoyen), 2);
            }
            ecartSigmaX = Math.Sqrt(ecartSigmaX / joint.GetLength(0));
            ecartSigmaY = Math.Sqrt(ecartSigmaY / joint.GetLength(0));

            // This is Pearson's R. It stays 0 when either axis has zero spread. For the
            // three-point example, σx = σy = √(2/3), so R = 1.
            if ((ecartSigmaX * ecartSigmaY) != 0)
                R = (XYmoyen - Xmoyen * Ymoyen) / (ecartSigmaX * ecartSigmaY);

            // Only the strength of the fit is kept. The direction is taken from the sign of A or
            // from the displacement test.
            R = Math.Abs(R);

            dataReturn[0] = A;
            dataReturn[1] = B;
            dataReturn[2] = R;

            return dataReturn;
        }

        // Créer les regressions linéaires (plans Z/Y)
        public double[] DetectLinePlanO(Joint[] joint, ushort index)
        {
            // Same fit as DetectLinePlanP, but it regresses Z on X. It measures how strongly a
            // path runs towards or away from the sensor.
            double[] dataReturn = new double[3];
            double Xmoyen = 0, Ymoyen = 0, X2moyen = 0, XYmoyen = 0;
            int newIndex;
            for (ushort i = 0; i < joint.GetLongLength(0); i++)
            {
                newIndex = index - i;

                if (newIndex < 0)
                    newIndex = newIndex + joint.GetLength(0);

                Xmoyen = Xmoyen + joint[newIndex].Position.X;
                Ymoyen = Ymoyen + joint[newIndex].Position.Z;

                X2moyen = X2moyen + Math.Pow(joint[newIndex].Position.X, 2);
                XYmoyen = XYmoyen + joint[newIndex].Position.X * joint[newIndex].Position.Z;
            }
            Xmoyen = Xmoyen / joint.GetLength(0);
            Ymoyen = Ymoyen / joint.GetLength(0);
            X2moyen = X2moyen / joint.GetLength(0);
            XYmoyen = XYmoyen / joint.GetLength(0);

            double A = 0;
            double B = 0;
            double R = 0;
            double ecartSigmaX = 0;
            double ecartSigmaY = 0;


            if ((X2moyen - (Xmoyen * Xmoyen)) != 0)
                A = (XYmoyen - Xmoyen * Ymoyen) / (X2moyen - (Xmoyen * Xmoyen));

            B = Ymoyen - A * Xmoyen;

            for (ushort i = 0; i < joint.GetLength(0); i++)
            {
                newIndex = index - i;
                if (newIndex < 0)
                    newIndex = newIndex + joint.GetLength(0);

                ecartSigmaX = ecartSigmaX + Math.Pow((joint[newIndex].Position.X - Xmoyen), 2);
                ecartSigmaY = ecartSigmaY + Math.Pow((joint[newIndex].Position.Z - Ymoyen), 2);
            }
            ecartSigmaX = Math.Sqrt(ecartSigmaX / joint.GetLength(0));
            ecartSigmaY = Math.Sqrt(ecartSigmaY / joint.GetLength(0));

            if ((ecartSigmaX * ecartSigmaY) != 0)
                R = (XYmoyen - Xmoyen * Ymoyen) / (ecartSigmaX * ecartSigmaY);

            R = Math.Abs(R);

            dataReturn[0] = A;
            dataReturn[1] = B;
            dataReturn[2] = R;

            return dataReturn;
        }

        // Fonction de detection d'un mouvement gauche droite
        public int DetectHorizontalLine(Joint[] joint, ushort index, double seuil, double correlation, double vitesse)
        {
            // The fit is a line in the X/Y plane. A near-horizontal path needs |A| < seuil.
            double[] dataReturn = DetectLinePlanP(joint, index); // On recupere l'angle et la correlation entre les différentes articulations
            int newIndex;
            // Slot after the newest one, which is the oldest sample. joint[index] −
            // joint[newIndex] is the displacement over the whole buffer. vitesse is a distance
            // threshold over that span, not a speed per frame. Example: index 7 compares slot 7
            // with slot 8.
            newIndex = (index + 1) % joint.GetLength(0);
            if (newIndex < 0)
                newIndex = newIndex + joint.GetLength(0);

            // Returns 1 for a rightward move in +X. Example: X newest 0.5, X oldest 0.1 gives 0.4
            // > 0.32, so with a flat, well-correlated fit it returns 1.
            if ((Math.Abs(dataReturn[0]) < seuil) && (dataReturn[2] > correlation)) //pour aller a droite
            {
                if ((joint[index].Position.X - joint[newIndex].Position.X) > vitesse) //pour aller a droite
                    return 1;
            }

            if ((Math.Abs(dataReturn[0]) < seuil) && (dataReturn[0] < 0.04)) // pour aller a droite
            {
                // This alternative test (rightward here, leftward below) does not require
                // correlation, which is near zero for a flat path. It accepts the move if the
                // slope is below 0.04 and every sample's Y stays within 0.05 of the intercept B.
                if (((joint[index].Position.X - joint[newIndex].Position.X) > vitesse) && CorrelationSuivantAxe(joint, dataReturn[1], 0.05))
                    return 1;
            }


            // Mirror tests for a move in −X, which return −1.
            if ((Math.Abs(dataReturn[0]) < seuil) && (dataReturn[2] > correlation)) //pour aller a gauche
            {
                if ((joint[index].Position.X - joint[newIndex].Position.X) < -vitesse)
                    return -1;
            }

            if ((Math.Abs(dataReturn[0]) < seuil) && (dataReturn[0] < 0.04))  // pour aller a gauche
            {
                if (((joint[index].Position.X - joint[newIndex].Position.X) < -vitesse) && CorrelationSuivantAxe(joint, dataReturn[1], 0.05))
                    return -1;
            }
            return 0;
        }

        //Fonction de detection d'un mouveent haut bas
        public int DetectVerticalLine(Joint[] joint, ushort index, double seuil, double correlation, double vitesse)
        {
            // The vertical test reuses the X/Y fit. A steep line means |A| > seuil; CreaEvent
            // passes 2, so Y must change at least twice as fast as X.
            double[] dataReturn = DetectLinePlanP(joint, index);// On recupere l'angle et la correlation entre les différentes articulations
            int newIndex;
            newIndex = (index + 1) % joint.GetLength(0);
            if (newIndex < 0)
                newIndex = newIndex + joint.GetLength(0);

            dTest = (joint[index].Position.Y - joint[newIndex].Position.Y);

            // 1 when Y rose by more than vitesse from oldest to newest sample, −1 when it fell by
            // more.
            if ((Math.Abs(dataReturn[0]) > seuil) && (dataReturn[2] > correlation))
            {
                if ((joint[index].Position.Y - joint[newIndex].Position.Y) > vitesse)
                    return 1;
            }
            if ((Math.Abs(dataReturn[0]) > seuil) && (dataReturn[2] > correlation))
            {
                if ((joint[index].Position.Y - joint[newIndex].Position.Y) < -vitesse)
                    return -1;
            }

            return 0;
        }

        //Fonction de detection d'un mouvemetn perpendiculaire a la kinect
        public int DetectProfondeurLine(Joint[] joint, ushort index, double seuil, double correlation, double vitesse)
        {
            // Uses the X/Z fit. A steep slope there means the path mostly changes depth. The sign
            // of the Z displacement gives 1 (moving away in +Z) or −1.
            double[] dataReturn = DetectLinePlanO(joint, index); // On recupere l'angle et la correlation entre les différentes articulations
            int newIndex;
            newIndex = (index + 1) % joint.GetLength(0);
            if (newIndex < 0)
                newIndex = newIndex + joint.GetLength(0);

            if ((Math.Abs(dataReturn[0]) > seuil) && (dataReturn[2] > correlation))
            {
                if ((joint[index].Position.Z - joint[newIndex].Position.Z) > vitesse)
                    return 1;
            }
            if ((Math.Abs(dataReturn[0]) > seuil) && (dataReturn[2] > correlation))
            {
                if ((joint[index].Position.Z - joint[newIndex].Position.Z) < -vitesse)
                    return -1;
            }

            return 0;
        }

        // Fonction calculant la distance entre deux points
        public double CalculDistance(Joint A, Joint B)
        {
            // Only X and Y are used, so this is the distance seen in the image plane, ignoring
            // depth.
            double distanceX = Math.Pow((A.Position.X - B.Position.X), 2);

            double distanceY = Math.Pow((A.Position.Y - B.Position.Y), 2);

            return Math.Sqrt(distanceX + distanceY);
        }

        // Detection des 2 bras qui forment un T + la correlation des 2 regression linéaires
        public int DetectPause()
        {
            // Each arm becomes a two-point line from shoulder to elbow. Its slope tells whether
            // the upper arm is level.
            Joint[] jointBrasDroite = new Joint[2];
            Joint[] jointBrasGauche = new Joint[2];

            jointBrasDroite[0] = jointEpauleDroite[indexJointsSave];
            jointBrasDroite[1] = jointCoudeDroite[indexJointsSave];

            jointBrasGauche[0] = jointEpauleGauche[indexJointsSave];
            jointBrasGauche[1] = jointCoudeGauche[indexJointsSave];

            // Both hands must be above their elbows. With the level upper-arm test below, this
            // describes forearms raised at the elbows.
            if (jointCoudeDroite[indexJointsSave].Position.Y < jointMainDroite[indexJointsSave].Position.Y && jointCoudeGauche[indexJointsSave].Position.Y < jointMainGauche[indexJointsSave].Position.Y)
            { // verifie que le coude est plus bas que la main (pour eviter les coudes trompeurs)
                // sqrt(d(elbow,hand)² + d(elbow,shoulder)²) / d(hand,shoulder) is 1 exactly when
                // the elbow angle is 90°, by Pythagoras. Example: elbow (0,0), hand (0,0.3),
                // shoulder (−0.3,0) gives √0.18 / √0.18 = 1.
                double AngleDroiteBrasMainCoude = (Math.Sqrt((Math.Pow(CalculDistance(jointCoudeDroite[indexJointsSave], jointMainDroite[indexJointsSave]), 2) + Math.Pow(CalculDistance(jointCoudeDroite[indexJointsSave], jointEpauleDroite[indexJointsSave]), 2)))) / (CalculDistance(jointMainDroite[indexJointsSave], jointEpauleDroite[indexJointsSave]));
                double AngleGaucheBrasMainCoude = (Math.Sqrt((Math.Pow(CalculDistance(jointCoudeGauche[indexJointsSave], jointMainGauche[indexJointsSave]), 2) + Math.Pow(CalculDistance(jointCoudeGauche[indexJointsSave], jointEpauleGauche[indexJointsSave]), 2)))) / (CalculDistance(jointMainGauche[indexJointsSave], jointEpauleGauche[indexJointsSave]));

                // With index 0 on a two-element array, the walk visits slot 0, then −1, which
                // wraps to 1.
                double[] dataRBrasGauche = DetectLinePlanP(jointBrasGauche, 0);
                double[] dataRBrasDroite = DetectLinePlanP(jointBrasDroite, 0);
                rTest = dataRBrasDroite[0];
                // Both elbow ratios must lie between 0.75 and 1.25, and both upper-arm slopes must
                // be under 0.3.
                if ((AngleDroiteBrasMainCoude > 0.75 && AngleDroiteBrasMainCoude < 1.25) && (AngleGaucheBrasMainCoude < 1.25 && AngleGaucheBrasMainCoude > 0.75) && Math.Abs(dataRBrasDroite[0]) < 0.3 && Math.Abs(dataRBrasGauche[0]) < 0.3)
                    return 1; //la croix bras est formé
            }
            return 0;
        }

        // Detection des 2 bras parrallele
        public int DetectBrasHorizontal()
        {
            // Builds a chain from the right hand across both shoulders to the left hand, using
            // only the newest samples.
            Joint[] jointDeuxBras = new Joint[6];
            jointDeuxBras[0] = jointMainDroite[indexJointsSave];
            jointDeuxBras[1] = jointCoudeDroite[indexJointsSave];
            jointDeuxBras[2] = jointEpauleDroite[indexJointsSave];
            jointDeuxBras[3] = jointEpauleGauche[indexJointsSave];
            jointDeuxBras[4] = jointCoudeGauche[indexJointsSave];
            jointDeuxBras[5] = jointMainGauche[indexJointsSave];

            double distance = 0;
            // Sums the five segment lengths of the chain.
            for (ushort i = 1; i < jointDeuxBras.GetLength(0); i++)
            {
                distance = distance + CalculDistance(jointDeuxBras[i - 1], jointDeuxBras[i]); // On calcule la distance de cette figure (entre les 2 mains)
            }
            // With index 5 on six points, the oldest slot wraps to 0. The test therefore compares
            // left hand X with right hand X: the hands must be more than 80% of the chain length
            // apart in X, on a flat (|A| < 0.3), well-correlated (R > 0.85) line. This means arms
            // stretched out sideways.
            return DetectHorizontalLine(jointDeuxBras, 5, 0.3, 0.85, distance * 0.8); // On vérife si le "joint de cette figure" se deplace
        }

        // Fonction detectant qu'un joint ne bouge pas
        private bool DetectImmobil(Joint[] joint, double tolerance)
        {
            // The mean is taken over all slots, including default slots before the buffer has
            // filled.
            double X = 0, Y = 0, Z = 0;
            for (ushort i = 0; i < joint.GetLength(0); i++)
            {
                X = X + joint[i].Position.X;
                Y = Y + joint[i].Position.Y;
                Z = Z + joint[i].Position.Z;
            }
            X = X / joint.GetLength(0);
            Y = Y / joint.GetLength(0);
            Z = Z / joint.GetLength(0);

            // Still only if every sample is within tolerance of the mean on each of X, Y and Z. A
            // single outlier makes it false.
            for (ushort i = 0; i < joint.GetLength(0); i++)
            {
                if (Math.Abs(joint[i].Position.X - X) > tolerance || Math.Abs(joint[i].Position.Y - Y) > tolerance || Math.Abs(joint[i].Position.Z - Z) > tolerance)
                    return false;
            }

            return true;
        }

        // fonction detectant le mouvement utilisé pour valider dans l'interface
        private int DetectValidation(double Tolerance)
        {
            // Right hand, elbow and shoulder. Index 2 makes the displacement shoulder Z minus hand
            // Z.
            Joint[] tabJoint = new Joint[3];
            tabJoint[0] = jointMainDroite[indexJointsSave];
            tabJoint[1] = jointCoudeDroite[indexJointsSave];
            tabJoint[2] = jointEpauleDroite[indexJointsSave];

            // Requires the right arm to point at a steep angle in X/Z (|A| > 0.40, R > 0.8), hand
            // and shoulder more than 0.55 apart in depth, and both hand buffers still.
            if (DetectProfondeurLine(tabJoint, 2, 0.40, 0.8, 0.55) != 0 && (DetectImmobil(jointMainGauche, Tolerance)) && (DetectImmobil(jointMainDroite, Tolerance))) // On vérife que la main droite s'eloigne, puis que les 2 mains sont stationnaires
                return 1;

            return 0;
        }

        // Fonction verifiant qu'une corrélation des articulation est selon un axe
        private bool CorrelationSuivantAxe(Joint[] joint, double Y, double tolerance)
        {
            // Y is the intercept B of the fit, so this checks that every sample's height lies
            // within tolerance of that line's crossing at X = 0.
            for (ushort i = 0; i < joint.GetLength(0); i++)
            {
                if (Math.Abs(joint[i].Position.Y - Y) > tolerance)
                    return false;
            }
            return true;
        }

        // Cette methode utilise les autres méthodes pour détecter les différentes actions
        // Créé des appels de requetes http a l'aide de la classe MyWebRequest
        // Retourne le dernier evement
        public string CreaEvent()
        {
            // After 2500 ms without a detection, the state is cleared, so a pending "Pré" step
            // expires.
            if ((DateTime.Now - leTemps).TotalMilliseconds > 2500) // Si plus de 2500 ms sont passées, on oublie le dernier evenement
                lastEvent = "ECHEC GARTANIX";

            // Detection only runs 850 ms after the last one. After "Pause Done", nothing is
            // detected until the 2500 ms reset clears it.
            if ((DateTime.Now - leTemps).TotalMilliseconds > 850 && lastEvent != "Pause Done") //on attend un peu pour que l'utilisateur se replace
            {
                // First detection returns "Pré Pause". A second one, in the window between 850 and
                // 2500 ms, confirms it and sends "play".
                if (DetectPause() == 1)
                {
                    leTemps = DateTime.Now;
                    if (lastEvent == "Pré Pause")
                    {
                        lastEvent = "Pause Done";
                        MyWebRequest.GetResponse("play");
                        return "Pause Done";
                    }
                    else
                    {
                        lastEvent = "Pré Pause";
                        return "Pré Pause";
                    }
                }
                // Right hand moving in −X while the left stays still sends "prgm_inc".
                if (DetectHorizontalLine(jointMainDroite, indexJointsSave, 0.4, 0.4, 0.32) == -1 && DetectImmobil(jointMainGauche, 0.025)) // prgm ++
                {
                    leTemps = DateTime.Now;
                    MyWebRequest.GetResponse("prgm_inc");
                    lastEvent = "Droite";
                    return "Droite";
                }
                // Left hand moving in +X while the right stays still sends "prgm_dec".
                if (DetectHorizontalLine(jointMainGauche, indexJointsSave, 0.4, 0.4, 0.32) == 1 && DetectImmobil(jointMainDroite, 0.025)) // prgm --
                {
                    leTemps = DateTime.Now;
                    lastEvent = "Gauche";
                    MyWebRequest.GetResponse("prgm_dec");
                    return "Gauche";
                }
                // From here it is an else-if chain. If the right hand goes up, leTemps is reset
                // even when the inner check fails, which restarts the 850 ms wait and skips the
                // later gestures for this call.
                if (DetectVerticalLine(jointMainDroite, indexJointsSave, 2, 0.6, 0.30) == 1) // volume ++
                {
                    leTemps = DateTime.Now;
                    // The move counts only if the left hand is still and the right hand shows no
                    // depth motion.
                    if (DetectImmobil(jointMainGauche, 0.025) && DetectProfondeurLine(jointMainDroite, indexJointsSave, 0.4, 0.3, 0.32) == 0)
                    {
                        MyWebRequest.GetResponse("vol_inc&repeat=5");
                        lastEvent = "Haut";
                        return "Haut";
                    }
                }
                else if (DetectVerticalLine(jointMainGauche, indexJointsSave, 2, 0.6, 0.30) == -1) // volume --
                {
                    leTemps = DateTime.Now;
                    if (DetectImmobil(jointMainDroite, 0.025) && DetectProfondeurLine(jointMainGauche, indexJointsSave, 0.4, 0.6, 0.32) == 0)
                    {
                        MyWebRequest.GetResponse("vol_dec&repeat=5");
                        lastEvent = "Bas";
                        return "Bas";
                    }
                }
                else if (DetectProfondeurLine(jointMainDroite, indexJointsSave, 0.35, 0.6, 0.30) == 1 && DetectImmobil(jointMainGauche, 0.025) && DetectVerticalLine(jointMainDroite, indexJointsSave, 2, 0.6, 0.32) == 0) //mute
                {
                    leTemps = DateTime.Now;
                    // Skipped during an OK sequence, since the validation gesture also moves the
                    // right hand in depth.
                    if (lastEvent != "OK" && lastEvent != "Pré OK")
                    {
                        MyWebRequest.GetResponse("mute");
                        lastEvent = "Mute";
                        return "Mute";
                    }
                }
                else if (DetectBrasHorizontal() != 0 && lastEvent != "Eteindre / Allumer") // eteindre / allumer
                {
                    leTemps = DateTime.Now;
                    if (lastEvent == "Pré Eteindre / Allumer")
                    {
                        lastEvent = "Eteindre / Allumer";
                        MyWebRequest.GetResponse("power");
                        return "Eteindre / Allumer";
                    }
                    else
                    {
                        lastEvent = "Pré Eteindre / Allumer";
                        return "Pré Eteindre / Allumer";
                    }
                }
                else if (DetectValidation(0.025) != 0 && lastEvent != "OK")
                {
                    leTemps = DateTime.Now;
                    if (lastEvent == "Pré OK")
                    {
                        lastEvent = "OK";
                        MyWebRequest.GetResponse("ok");
                        return "OK";
                    }
                    else
                    {
                        lastEvent = "Pré OK";
                        return "Pré OK";
                    }
                }
            }
            // Returned when a gate blocks detection or no gesture matched. This is the same text
            // that the 2500 ms reset stores in lastEvent.
            return "ECHEC GARTANIX";
        }
    }
}
