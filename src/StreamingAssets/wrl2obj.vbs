' PolyTrans conversion script: the viewer fills in the Winner Design .wrl to read and the .obj to write.
ImportFile "#importpath#"
ExportFile "#exportpath#"
Quit
