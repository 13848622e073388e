[Option]
ICBody = Nx11FS21A
Client = Quaneno
