[Option]
ICBody = Ny7P087A
Client = Quaneno
