[Option]
ICBody = Nx13FS51A
Client = Quaneno
