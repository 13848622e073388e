[Option]
ICBody = Nx11FS2HA
Client = Quaneno
