// The example does Inventor's part and no more: it starts the Inventor stand-in with a small assembly
// (a grounded base, a crank on an Insert and a slider on a cylindrical Mate), loads the add-in as Inventor
// does (StandardAddInServer.Activate) and shows the host window. The DreamKey stand-in refuses the
// licence, so the activation dialog shows and the add-in does not load.
using System;
using Inventor;
using INMotion2009Addin;

static class Program
{
    [STAThread]
    static void Main()
    {
        Inventor.Application app = new Inventor.Application();
        TransientGeometry tg = app.TransientGeometry;
        AssemblyDocument doc = (AssemblyDocument)app.Documents.Add(DocumentTypeEnum.kAssemblyDocumentObject);
        ComponentOccurrences occurrences = doc.ComponentDefinition.Occurrences;

        ComponentOccurrence baseOccurrence = occurrences.Add("Base.ipt", tg.CreateMatrix());
        baseOccurrence.Grounded = true;
        Matrix crankPosition = tg.CreateMatrix();
        crankPosition.SetTranslation(tg.CreateVector(5, 0, 1));
        ComponentOccurrence crank = occurrences.Add("Crank.ipt", crankPosition);
        doc.ComponentDefinition.Constraints.AddInsertConstraint(
            baseOccurrence.AddEdge(tg.CreateCircle(tg.CreatePoint(0, 0, 1), tg.CreateVector(0, 0, 1), 1)),
            crank.AddEdge(tg.CreateCircle(tg.CreatePoint(0, 0, 1), tg.CreateVector(0, 0, 1), 1)), true, 0);
        ComponentOccurrence slider = occurrences.Add("Slider.ipt", tg.CreateMatrix());
        doc.ComponentDefinition.Constraints.AddMateConstraint(
            baseOccurrence.AddFace(tg.CreateCylinder(tg.CreatePoint(0, 10, 0), tg.CreateVector(1, 0, 0), 1)),
            slider.AddFace(tg.CreateCylinder(tg.CreatePoint(0, 10, 0), tg.CreateVector(1, 0, 0), 1)), 0);

        StandardAddInServer addIn = new StandardAddInServer();
        app.HostWindow.Shown += delegate { addIn.Activate(new ApplicationAddInSite(app), true); };
        System.Windows.Forms.Application.Run(app.HostWindow);
    }
}
