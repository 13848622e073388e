[Option]
ICBody = Ny7P170A
Client = Quaneno
